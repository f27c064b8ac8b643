using System;
using Obmevan.SMA.Entities.Source.Enums.Stocktake;
using Obmevan.SMA.Entities.Source.Geolocation;

namespace Obmevan.SMA.Entities.Source.Stocktake
{
    /// <summary>
    /// Asks the server for the containers a folder holds, to start a stocktake there.
    /// </summary>
    public class StocktakeRequest
    {
        public int FolderId { get; set; }
    }

    /// <summary>
    /// A container of a stocktake and the status the scan gave it.
    /// </summary>
    public class StocktakeContainer
    {
        public StocktakeContainer(long containerId, string barcode, string vendorBarcode, string containerName, long productId, int folderId, string folderName, StocktakeContainerStatusEnum status)
        {
            ContainerId = containerId;
            Barcode = barcode;
            VendorBarcode = vendorBarcode;
            ContainerName = containerName;
            ProductId = productId;
            FolderId = folderId;
            FolderName = folderName;
            Status = status;
        }

        public long ContainerId { get; }

        public string Barcode { get; }

        public string VendorBarcode { get; }

        public string ContainerName { get; }

        public long ProductId { get; }

        public int FolderId { get; }

        public string FolderName { get; }

        public StocktakeContainerStatusEnum Status { get; private set; }

        public DateTime? ScanDate { get; set; }

        public GeolocationCoordinate Coordinate { get; set; }

        public void ChangeStatus(StocktakeContainerStatusEnum status)
        {
            Status = status;
        }
    }

    /// <summary>
    /// A container of the stocktake folder as the server lists it.
    /// </summary>
    public class StocktakeServerContainer
    {
        public long ContainerId { get; set; }

        public string Barcode { get; set; }

        public string VendorBarcode { get; set; }

        public string ContainerName { get; set; }

        public long ProductId { get; set; }

        public int FolderId { get; set; }

        public string FolderName { get; set; }

        public StocktakeContainerStatusEnum StocktakeContainerStatus { get; set; }

        public DateTime? ScanDate { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
