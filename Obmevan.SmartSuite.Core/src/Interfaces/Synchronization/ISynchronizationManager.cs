using System;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.Synchronization;
using Obmevan.SmartSuite.Core.EventArguments;

namespace Obmevan.SmartSuite.Core.Interfaces.Synchronization
{
    /// <summary>
    /// Downloads all user data for offline use, reporting progress through its events.
    /// </summary>
    public interface ISynchronizationManager
    {
        event EventHandler Started;
        event EventHandler<SyncProgressChangedEventArgs> ProgressChanged;
        event EventHandler<SyncFinishedEventArgs> Finished;
        Task<SynchronizationResult> StartSynchronizationAsync();
        Task Cancel();
        Task<DateTime> GetLastSyncDateAsync();
    }

    /// <summary>
    /// Log of one synchronization run, sent when the run fails.
    /// </summary>
    public interface ISynchronizationLogManager
    {
        Task InitilizeAsync();
        Task LogSynchronizationMessage(string message);
        Task SendLog();
    }
}
