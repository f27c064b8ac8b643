/*
 * Contract for a stocktake session held in StocktakeBook. It checks whether a folder is already in
 * a stocktake, creates one from a request, and handles scanned barcodes. It also marks containers
 * missing or lost, removes them by barcode and filters them by status.
 * GenerateReconciliationRequest turns the session into the request that the reconciliation
 * contract's StartSynchronization takes.
 */
using IR.XF.Standard.Framework.Collections;
using Obmevan.SMA.Entities.Source.Enums.Stocktake;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Entities.Source.Stocktake;
using System.Threading.Tasks;

namespace Obmevan.SMA.BL.Interfaces.Stocktake
{
    public interface IStocktakeManager
    {
        StocktakeBook StocktakeBook { get; }

        Task<bool> IsFolderInStocktake(int folderId);
        Task<string> CreateStocktake(Entities.Source.Stocktake.StocktakeRequest request);
        StocktakeContainer GetStocktakeContainerByContainerId(long containerId);
        Task<bool> ScanBarcodeAsync(string barcode, bool isGeoPermissionGranted);
        ObservableRangeCollection<StocktakeContainer> ApplyStatusFilter(StocktakeContainerStatusEnum filter);
        ReconciliationRequest GenerateReconciliationRequest();
        bool MarkMissingContainer(string barcode, long containerId);
        bool MarkLostContainer(string barcode, long containerId);
        bool IsInventoryItemsExist();
        void RemoveStocktakeContainerByBarcode(string barcode);
    }
}
