/*
 * Defines the unregistered container row in QuarantineContainerTable and a static copy from a
 * registered Container.
 */
using Obmevan.SMA.Database.Schema.Bases;
using System;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Quarantine
{
    [Serializable]
    [Table("QuarantineContainerTable")]
    public class QuarantineContainer : BaseContainer
    {
        /// <summary>
        /// Copies the same fields as Container's reverse conversion plus ContainerQuantity. Owner,
        /// status, notes, coordinates and the other base fields stay at their defaults, and the
        /// source is left unchanged.
        /// </summary>
        public static QuarantineContainer ConvertContainerToQuarantineContainer(Container quarContainer)
        {
            return new QuarantineContainer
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
                IsSetAside = quarContainer.IsSetAside,
                ContainerQuantity = quarContainer.ContainerQuantity
            };
        }
    }
}
