/*
 * Contract starting a timer with an interval and a bool-returning callback.
 */
using System;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface ITimerService
    {
        void StartTimer(TimeSpan interval, Func<bool> callback);
    }
}
