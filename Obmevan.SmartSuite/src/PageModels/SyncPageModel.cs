/*
 * Init loads LastSyncDate from ISynchronizationManager, and the setter's change notification
 * updates the view. SyncCommand pushes SynchronizeModalPageModel modally with no data, and once
 * that page pops, ReverseInit reruns Init so the shown date reflects the new run.
 */
using System;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.PageModels.Bases;
using IR.XF.Standard.Framework.Helpers;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Shows the last synchronization date and starts a synchronization on the modal progress page.
    /// </summary>
    public class SyncPageModel : BasePageModel
    {
        private readonly ISynchronizationManager _synchronizationManager;
        private DateTime _lastSyncDate;

        public SyncPageModel(ISynchronizationManager synchronizationManager)
        {
            _synchronizationManager = synchronizationManager;
        }

        public DateTime LastSyncDate
        {
            get => _lastSyncDate;
            set
            {
                _lastSyncDate = value;
                RaisePropertyChanged(nameof(LastSyncDate));
            }
        }

        public ICommand SyncCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PushPageModel<SynchronizeModalPageModel>(null, true));

        public override async void Init(object initData)
        {
            // Because Init is async void, the caller goes on before this await finishes; the date
            // reaches the view later through the setter.
            LastSyncDate = await _synchronizationManager.GetLastSyncDateAsync();
        }

        /// <summary>
        /// The progress page returns when the synchronization ends.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            Init(returnedData);
        }
    }
}
