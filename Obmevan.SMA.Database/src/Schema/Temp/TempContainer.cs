/*
 * Defines the temporary container row in TempContainerTable, which adds an integer Error to the
 * base container, and two implicit conversions that turn a registered Container or a
 * QuarantineContainer into a new TempContainer. Both conversions copy the same field list, set
 * ProductId to null and Error to 0, and leave the source unchanged. Because they are implicit,
 * assigning either type to a TempContainer variable runs them with no cast in sight.
 */
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Temp
{
    [Table("TempContainerTable")]
    public class TempContainer : BaseContainer
    {
        /// <summary>
        /// New conversions always start Error at 0.
        /// </summary>
        public int Error { get; set; }

        /// <summary>
        /// ProductId is cleared so the copy belongs to no temp product until a caller sets it, as
        /// the edit action in DataRepository sets item.ProductId before reinserting.
        /// ContainerQuantity and FolderMaterialId are not copied, so they stay at their defaults. A
        /// null argument throws NullReferenceException on the first property read.
        /// </summary>
        public static implicit operator TempContainer(Container regContainer)
        {
            return new TempContainer
            {
                ProductId = null,
                FolderId = regContainer.FolderId,
                Barcode = regContainer.Barcode,
                Rfid = regContainer.Rfid,
                FolderName = regContainer.FolderName,
                OwnerId = regContainer.OwnerId,
                Status = regContainer.Status,
                ContainerId = regContainer.ContainerId,
                DeliveryDate = regContainer.DeliveryDate,
                ExpireDate = regContainer.ExpireDate,
                GenerationRule = regContainer.GenerationRule,
                IsFromStocktake = regContainer.IsFromStocktake,
                IsSetAside = regContainer.IsSetAside,
                Latitude = regContainer.Latitude,
                Longitude = regContainer.Longitude,
                Note = regContainer.Note,
                OrderNumber = regContainer.OrderNumber,
                OwnerName = regContainer.OwnerName,
                TimeStamp = regContainer.TimeStamp,
                Error = 0,
                IsThisContainerCreatedThroughMoveAction = regContainer.IsThisContainerCreatedThroughMoveAction
            };
        }

        /// <summary>
        /// Mirrors the conversion above field for field. Equal base values therefore give equal
        /// results whichever path is used, and ContainerQuantity again keeps its default.
        /// </summary>
        public static implicit operator TempContainer(QuarantineContainer unregContainer)
        {
            return new TempContainer
            {
                ProductId = null,
                FolderId = unregContainer.FolderId,
                Barcode = unregContainer.Barcode,
                Rfid = unregContainer.Rfid,
                FolderName = unregContainer.FolderName,
                OwnerId = unregContainer.OwnerId,
                Status = unregContainer.Status,
                ContainerId = unregContainer.ContainerId,
                DeliveryDate = unregContainer.DeliveryDate,
                ExpireDate = unregContainer.ExpireDate,
                GenerationRule = unregContainer.GenerationRule,
                IsFromStocktake = unregContainer.IsFromStocktake,
                IsSetAside = unregContainer.IsSetAside,
                Latitude = unregContainer.Latitude,
                Longitude = unregContainer.Longitude,
                Note = unregContainer.Note,
                OrderNumber = unregContainer.OrderNumber,
                OwnerName = unregContainer.OwnerName,
                TimeStamp = unregContainer.TimeStamp,
                Error = 0,
                IsThisContainerCreatedThroughMoveAction = unregContainer.IsThisContainerCreatedThroughMoveAction
            };
        }
    }
}
