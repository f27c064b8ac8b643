/*
 * Keeps an in-memory stocktake for one folder in a StocktakeBook and changes container statuses as
 * the user scans or marks them. CreateStocktake loads the folder's containers from the service and
 * places them in the book. ScanBarcodeAsync first tries to mark a matching book container as
 * Expected, by barcode and then by vendor barcode; otherwise it looks the barcode up in local
 * storage and adds the result as Unexpected. Mark methods set Missing or Lost.
 * GenerateReconciliationRequest then flattens the book into the request used for server
 * synchronization.
 */
using Obmevan.SMA.BL.Interfaces.Stocktake;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Interfaces.Geolocation;
using Obmevan.SMA.Entities.Source.Enums.Stocktake;
using Obmevan.SMA.Entities.Source.Stocktake;
using Obmevan.SMA.Services;
using IR.XF.Standard.Framework.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Database;

namespace Obmevan.SMA.BL.Managers.Stocktake
{
    public class StocktakeManager : IStocktakeManager
    {
        private readonly IServiceClient _serviceClient;
        private readonly ILocalStorage _localStorage;
        private readonly IGeolocationManager _geolocationManager;

        /// <summary>
        /// One book is created in the constructor and never replaced. Every method reads and
        /// mutates this same instance.
        /// </summary>
        public StocktakeBook StocktakeBook { get; }

        public StocktakeManager(IServiceClient serviceClient, ILocalStorage localStorage, IGeolocationManager geolocationManager)
        {
            _serviceClient = serviceClient;
            _localStorage = localStorage;
            _geolocationManager = geolocationManager;
            StocktakeBook = new StocktakeBook();
        }

        /// <summary>
        /// Asks the service directly; the book is not consulted.
        /// </summary>
        public async Task<bool> IsFolderInStocktake(int folderId)
        {
            var response = await _serviceClient.IsFolderInStocktake(folderId);

            return response.Result;
        }

        /// <summary>
        /// Returns null on success and the error text on failure. The book is only initialized
        /// after a successful load, so a failure leaves its previous contents untouched.
        /// </summary>
        public async Task<string> CreateStocktake(StocktakeRequest request)
        {
            var containersTuple = await LoadContainersAsync(request);

            // A failed load with no error message gives an empty message, which is still a failure.
            if (containersTuple.Item2 != null)
            {
                return containersTuple.Item2;
            }

            StocktakeBook.Initilize(request, containersTuple.Item1);

            return null;
        }

        public StocktakeContainer GetStocktakeContainerByContainerId(long containerId)
        {
            return StocktakeBook.StocktakeContainers.FirstOrDefault(x => x.ContainerId == containerId);
        }

        /// <summary>
        /// Each call builds a new collection, a snapshot of the current statuses. It shares the
        /// container objects with the book, but later status changes do not add items to or remove
        /// items from an existing filtered collection.
        /// </summary>
        public ObservableRangeCollection<StocktakeContainer> ApplyStatusFilter(StocktakeContainerStatusEnum filterStatus)
        {
            if (filterStatus is StocktakeContainerStatusEnum.All)
            {
                return new ObservableRangeCollection<StocktakeContainer>(StocktakeBook.StocktakeContainers);
            }

            return new ObservableRangeCollection<StocktakeContainer>(StocktakeBook.StocktakeContainers.Where(x => x.Status == filterStatus));
        }

        /// <summary>
        /// Every container is included whatever its status. ActualFolderId is always the stocktake
        /// folder, while FolderId keeps each container's own folder. A missing coordinate is sent
        /// as 0, 0.
        /// </summary>
        public Entities.Source.Reconciliation.ReconciliationRequest GenerateReconciliationRequest()
        {
            return new Entities.Source.Reconciliation.ReconciliationRequest
            {
                StocktakeId = StocktakeBook.Id,
                StocktakeFolderId = StocktakeBook.StocktakeRequest.FolderId,
                ReconciliationItems = StocktakeBook.StocktakeContainers.Select(x => new Entities.Source.Reconciliation.ReconciliationItem
                {
                    FolderId = x.FolderId,
                    Barcode = x.Barcode,
                    ActualFolderId = StocktakeBook.StocktakeRequest.FolderId,
                    ContainerId = x.ContainerId,
                    Status = x.Status,
                    ProductId = x.ProductId,
                    Latitude = x.Coordinate?.Latitude ?? 0,
                    Longitude = x.Coordinate?.Longitude ?? 0,
                    ScanDate = x.ScanDate
                }).ToList()
            };
        }

        /// <summary>
        /// Both the barcode and the container id must match. Only the first match changes, and
        /// false means the book was not modified.
        /// </summary>
        public bool MarkMissingContainer(string barcode, long containerId)
        {
            var containerToChange = StocktakeBook.StocktakeContainers.FirstOrDefault(x => x.Barcode == barcode && x.ContainerId == containerId);

            if (containerToChange == null)
            {
                return false;
            }

            containerToChange.ChangeStatus(StocktakeContainerStatusEnum.Missing);
            containerToChange.ScanDate = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);

            return true;
        }

        /// <summary>
        /// Same matching and return rules as MarkMissingContainer, but sets Lost.
        /// </summary>
        public bool MarkLostContainer(string barcode, long containerId)
        {
            var containerToChange = StocktakeBook.StocktakeContainers.FirstOrDefault(x => x.Barcode == barcode && x.ContainerId == containerId);

            if (containerToChange == null)
            {
                return false;
            }

            containerToChange.ChangeStatus(StocktakeContainerStatusEnum.Lost);
            containerToChange.ScanDate = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);

            return true;
        }

        /// <summary>
        /// Book containers are tried before local storage, so a container already in the stocktake
        /// never gets a duplicate Unexpected entry from this path. It returns false only when
        /// neither source knows the barcode.
        /// </summary>
        public async Task<bool> ScanBarcodeAsync(string barcode, bool isGeoPermissionGranted)
        {
            var isChanged = await MarkExpectedContainerIfRequired(barcode, isGeoPermissionGranted);

            if (isChanged)
            {
                return true;
            }

            // The storage lookup is synchronous, so Task.Run moves it off the calling thread. The
            // search is limited to the stocktake's folder.
            var result = await Task.Run(() => _localStorage.FindContainerByBarcode(barcode, StocktakeBook.StocktakeRequest.FolderId, null, ApplicationSettings.UseUniqueBarcodes, false, false));

            if (result == null)
            {
                return false;
            }

            // A result without a product gives null names and a product id of 0.
            var containerName = result.Product?.CatalogueName;
            var vendorBarcode = result.Product?.VendorBarcode;
            var productId = result.Product?.ProductIdFromServer ?? 0;
            var container = result.Container;

            // This path requests the location without consulting isGeoPermissionGranted, and an
            // error response stores 0, 0.
            var coordinate = await _geolocationManager.GetCurrentLocation();

            // Null container or folder ids become 0 through GetValueOrDefault.
            StocktakeBook.StocktakeContainers.Add(new StocktakeContainer(container.ContainerId.GetValueOrDefault(), container.Barcode, vendorBarcode, containerName, productId,
                container.FolderId.GetValueOrDefault(), container.FolderName, StocktakeContainerStatusEnum.Unexpected)
            {
                ScanDate = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc),
                Coordinate =  coordinate.IsError ? new Entities.Source.Geolocation.GeolocationCoordinate(0, 0) : coordinate.Coordinate
            });

            return true;
        }

        public bool IsInventoryItemsExist()
        {
            return _localStorage.CheckInventoryItemsExist();
        }

        /// <summary>
        /// Removes only the first container with that barcode. The null-conditional chain makes the
        /// call a no-op when nothing matches.
        /// </summary>
        public void RemoveStocktakeContainerByBarcode(string barcode)
        {
            var goldStandardToRemove = StocktakeBook?.StocktakeContainers?.FirstOrDefault(x => x.Barcode == barcode);
            if (goldStandardToRemove == null)
            {
                return;
            }
            StocktakeBook.StocktakeContainers.Remove(goldStandardToRemove);
        }

        private async Task<Tuple<List<StocktakeContainer>, string>> LoadContainersAsync(StocktakeRequest request)
        {
            var response = await _serviceClient.GetStocktakeContainers(request);

            // Both a bad status and a null result count as failure. An absent error message
            // becomes an empty string so the caller still sees a non-null failure.
            if (response.Status != Services.Enums.GeneralResponseStatus.Ok || response.Result == null)
            {
                return new Tuple<List<StocktakeContainer>, string>(new List<StocktakeContainer>(), response.ErrorMessage ?? string.Empty);
            }

            // Containers without a barcode are dropped, and the rest are sorted by barcode with
            // the default string comparer. The server's scan date and coordinates are carried over
            // unchanged.
            return new Tuple<List<StocktakeContainer>, string>(response.Result.Where(x => !string.IsNullOrEmpty(x.Barcode))
                .OrderBy(x => x.Barcode)
                .Select(x => new StocktakeContainer(x.ContainerId, x.Barcode, x.VendorBarcode, x.ContainerName, x.ProductId, x.FolderId, x.FolderName, x.StocktakeContainerStatus) 
                { ScanDate = x.ScanDate, Coordinate = new Entities.Source.Geolocation.GeolocationCoordinate(x.Latitude, x.Longitude)}).ToList(), null);
        }

        /// <summary>
        /// Only containers in the stocktake folder that are not yet Expected can match, so repeated
        /// scans of a vendor barcode shared by three containers mark them one at a time. A fourth
        /// scan then returns true through the all-scanned check without changing anything.
        /// </summary>
        private async Task<bool> MarkExpectedContainerIfRequired(string barcode, bool isGeoPermissionGranted)
        {
            var container = StocktakeBook.StocktakeContainers.FirstOrDefault(x => x.Barcode == barcode && x.FolderId == StocktakeBook?.StocktakeRequest?.FolderId && x.Status != StocktakeContainerStatusEnum.Expected);

            if (container == null)
            {
                container = StocktakeBook.StocktakeContainers.FirstOrDefault(x => x.VendorBarcode == barcode && x.FolderId == StocktakeBook?.StocktakeRequest?.FolderId && x.Status != StocktakeContainerStatusEnum.Expected);

                if (container == null)
                {
                    // With no unmarked match left, a vendor barcode whose folder containers are
                    // all Expected still counts as handled. A barcode with no match at all goes on
                    // to the local lookup.
                    return CheckIsAllContainersWithVBarcodeScanned(barcode);
                }
            }

            // Without permission, the container is stamped with 0, 0 and the device is not asked
            // for a location.
            var coordinate = new Entities.Source.Geolocation.GetLocationResponse(new Entities.Source.Geolocation.GeolocationCoordinate(0, 0));

            if (isGeoPermissionGranted)
            {
                coordinate = await _geolocationManager.GetCurrentLocation();
            }

            // Status, scan time and coordinate are updated together. A location error falls back
            // to 0, 0 so the coordinate is never left null.
            container.ChangeStatus(StocktakeContainerStatusEnum.Expected);
            container.ScanDate = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
            container.Coordinate = coordinate.IsError ? new Entities.Source.Geolocation.GeolocationCoordinate(0, 0) : coordinate.Coordinate;

            return true;
        }

        /// <summary>
        /// True when the stocktake folder has containers with this vendor barcode and every one is
        /// already Expected.
        /// </summary>
        private bool CheckIsAllContainersWithVBarcodeScanned(string vendorBarcode)
        {
            var containersCountWithThisVBarcode = StocktakeBook.StocktakeContainers.Where(x => x.VendorBarcode == vendorBarcode && x.FolderId == StocktakeBook?.StocktakeRequest?.FolderId).ToArray();
            var containersWithThisVBarcode = StocktakeBook.StocktakeContainers.Where(x => x.VendorBarcode == vendorBarcode && x.FolderId == StocktakeBook?.StocktakeRequest?.FolderId && x.Status == StocktakeContainerStatusEnum.Expected).ToArray();

            // With three matching containers of which two are Expected, the counts are 3 and 2, so
            // the result is false. An unknown vendor barcode gives 0 and 0, which is also false.
            return containersCountWithThisVBarcode.Length > 0 && containersCountWithThisVBarcode.Length == containersWithThisVBarcode.Length;
        }
    }
}
