/*
 * Data-contract record for one container in a reconciliation. It ties a container and its barcode
 * to a product, a stocktake status and two folder ids. It also carries an optional scan time and
 * coordinates. Latitude and Longitude are plain doubles, so an absent position reads as 0, while
 * ScanDate stays null until set.
 */
using System;
using Obmevan.SMA.Entities.Source.Enums.Stocktake;
using Obmevan.SMA.Entities.Source.Sisot;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Reconciliation
{
    [DataContract]
    public class ReconciliationItem
    {
        [DataMember]
        public long ContainerId { get; set; }
        [DataMember]
        public string Barcode { get; set; }
        [DataMember]
        public long ProductId { get; set; }
        [DataMember]
        public StocktakeContainerStatusEnum Status { get; set; }
        [DataMember]
        public int ActualFolderId { get; set; }
        [DataMember]
        public int FolderId { get; set; }
        [DataMember]
        public DateTime? ScanDate { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public double Longitude { get; set; }
    }
}
