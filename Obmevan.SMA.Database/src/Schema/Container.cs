/*
 * Defines the registered container row stored in ContainerTable, which adds FolderMaterialId to
 * the base container, and a static copy from a quarantine container.
 */
using System;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Serializable]
    [Table("ContainerTable")]
    public class Container : BaseContainer
    {
        public int FolderMaterialId { get; set; }
        /// <summary>
        /// Builds a new Container from the listed fields only, and leaves the source unchanged.
        /// ContainerQuantity, owner, status, notes, coordinates and FolderMaterialId stay at their
        /// defaults, so this is not the exact reverse of the copy in QuarantineContainer.
        /// </summary>
        public static Container ConvertQuarantineContainerToContainer(QuarantineContainer quarContainer)
        {
            return new Container
            {
                Barcode = quarContainer.Barcode,
                Rfid = quarContainer.Rfid,
                ContainerId = quarContainer.ContainerId,
                DeliveryDate = quarContainer.DeliveryDate,
                ExpireDate = quarContainer.ExpireDate,
                FolderId = quarContainer.FolderId,
                FolderName = quarContainer.FolderName,
                GenerationRule = quarContainer.GenerationRule,
                IsFromStocktake = quarContainer.IsFromStocktake,
                IsSetAside = quarContainer.IsSetAside
            };
        }
    }
}
