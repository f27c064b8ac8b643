/*
 * Init hands ProgressBarModel.Update to DownloadUserDataAsync and, once that task has ended, pops
 * this page, handing true back to the opener.
 */
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Runs a synchronization while showing its progress, then closes and tells the opener.
    /// </summary>
    public class SynchronizeModalPageModel : BaseSyncPageModel
    {
        public SynchronizeModalPageModel(ISynchronizationManager synchronizationManager,
            ISynchronizationLogManager synchronizationLogManager)
            : base(synchronizationManager, synchronizationLogManager)
        {
        }

        public ProgressBarModel ProgressBarModel { get; } = new ProgressBarModel();

        public override async void Init(object initData)
        {
            await DownloadUserDataAsync(ProgressBarModel.Update);
            // Casting to object picks the overload that returns data to the opener's ReverseInit;
            // the second argument marks the pop as modal.
            await CoreMethods.PopPageModel((object)true, true);
        }
    }
}
