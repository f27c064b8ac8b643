/*
 * Carries one progress message, fixed at construction, for an event handler.
 */
using System;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message)
        {
            ProgressMessage = message;
        }

        public string ProgressMessage { get; }
    }
}
