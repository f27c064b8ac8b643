/*
 * Runs a synchronization through the injected manager. Its Started, ProgressChanged and Finished
 * events are passed on to one progress callback as a percentage and a message.
 * DownloadUserDataAsync stores the callback before it starts the run, so the events raised during
 * the run can reach it. Afterwards it reports a failed or missing result through the callback and
 * shows an alert.
 */
using System;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.EventArguments;
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public class BaseSyncPageModel : BasePageModel
    {
        protected readonly ISynchronizationManager SynchronizationManager;
        protected readonly ISynchronizationLogManager SynchronizationLogManager;

        /// <summary>
        /// Stays null until DownloadUserDataAsync stores it, which is why each handler uses ?.
        /// before invoking it.
        /// </summary>
        private Action<int, string> _updateProgressAction;

        public BaseSyncPageModel(
            ISynchronizationManager synchronizationManager,
            ISynchronizationLogManager synchronizationLogManager)
        {
            SynchronizationManager = synchronizationManager;
            SynchronizationLogManager = synchronizationLogManager;

            SynchronizationManager = synchronizationManager;
            // The handlers are attached once per instance, here in the constructor.
            SynchronizationManager.Started += _synchronizationManager_Started;
            SynchronizationManager.ProgressChanged += _synchronizationManager_ProgressChanged;
            SynchronizationManager.Finished += _synchronizationManager_Finished;
        }

        public async Task DownloadUserDataAsync(Action<int, string> updateProgressAction)
        {
            // Stored before the run starts so that progress events raised during
            // StartSynchronizationAsync go to this caller.
            _updateProgressAction = updateProgressAction;

            var synchronizationResult = await SynchronizationManager.StartSynchronizationAsync();
            string alertMessage = null;

            // A null result is reported as an unexpected exception, and a non-empty ErrorMessage
            // is shown as the reason. A result with neither produces no alert.
            if (synchronizationResult == null)
            {
                alertMessage = $"An error occurred during synchronization.\nReason: Unexpected exception";
            }
            else if (!string.IsNullOrEmpty(synchronizationResult.ErrorMessage))
            {
                alertMessage = $"An error occurred during synchronization.\nReason: {synchronizationResult.ErrorMessage}";
            }

            if (!string.IsNullOrEmpty(alertMessage))
            {
                // The callback is invoked directly here, so a null updateProgressAction throws in
                // the error case. The error text is sent at 100 before the alert is awaited.
                updateProgressAction.Invoke(100, alertMessage);

                await CoreMethods.DisplayAlert(CommonRes.Alert, alertMessage, CommonRes.OK);
            }
        }

        private void _synchronizationManager_Started(object sender, System.EventArgs e)
        {
            _updateProgressAction?.Invoke(0, $"Synchronization started...");
        }

        private void _synchronizationManager_ProgressChanged(object sender, SyncProgressChangedEventArgs e)
        {
            // If the event has no description, a generic waiting text is shown at the reported
            // progress.
            if (e.IsDescriptionExist)
            {
                _updateProgressAction?.Invoke(e.Progress, e.Description);
            }
            else
            {
                _updateProgressAction?.Invoke(e.Progress, $"Please wait. Downloading data...");
            }
        }

        private void _synchronizationManager_Finished(object sender, SyncFinishedEventArgs e)
        {
            // For example, IsError with ErrorCode 5 reports "Synchronization completed with error
            // 5." at 100.
            string message = e.IsError 
                ? $"Synchronization completed with error {e.ErrorCode}." 
                : $"Synchronization completed successfully.";
            _updateProgressAction?.Invoke(100, message);
        }
    }
}
