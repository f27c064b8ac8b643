/*
 * Raises an event for received transponder batches and can be switched on or off.
 */
using System;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public interface IMonitorTransponders
    {
        event EventHandler<TranspondersEventArgs> TranspondersReceived;

        bool IsEnabled { get; set; }
    }
}
