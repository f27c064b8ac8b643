using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.Core.Services;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.BL.Managers.Synchronization
{
    /// <summary>
    /// Keeps the messages of the current synchronization run in one log file and mails that file
    /// to support.
    /// </summary>
    public class SynchronizationLogManager : ISynchronizationLogManager
    {
        private const string LogName = "SynchronizationLog.txt";
        private const string SupportEmail = "apps@support.example";

        /// <summary>
        /// Drops the previous run's log.
        /// </summary>
        public async Task InitilizeAsync()
        {
            await DependencyService.Get<IFilesStorageService>().DeleteSynchronizationLogFile(LogName);
        }

        public async Task LogSynchronizationMessage(string message)
        {
            await DependencyService.Get<IFilesStorageService>().SaveSynchronizationLogFile(message, LogName, true);
        }

        public async Task SendLog()
        {
            await DependencyService.Get<ISendLogService>().SendSynchronizationLog(SupportEmail, LogName);
        }
    }
}
