/*
 * Models for container operations and searches. SearchRequest names a field and an expression.
 * SisotOperationResult gathers one ContainerStatus per container, each with barcode, suggested
 * vendor barcode, temporary id and SisotError. SisotSearchRequest filters by folder, parent,
 * barcode, material and name, with paging.
 */
using Obmevan.SMA.Entities.Source.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Sisot
{
    public class SearchRequest
    {
        public string SearchFieldName { get; set; }

        public string SearchExpressionName { get; set; }
    }

    [DataContract]
    public class SisotOperationResult
    {
        [DataMember]
        public List<ContainerStatus> Statuses { get; set; }
        /// <summary>
        /// Statuses starts empty so results can be added without a null check, though
        /// constructor-skipping deserializers can still leave it null.
        /// </summary>
        public SisotOperationResult()
        {
            this.Statuses = new List<ContainerStatus>();
        }
    }

    [DataContract]
    public class ContainerStatus
    {
        [DataMember]
        public string Barcode { get; set; }

        [DataMember]
        public string SuggestedVendorBarcode { get; set; }

        [DataMember]
        public long TempContainerId { get; set; }

        [DataMember]
        public SisotError Error { get; set; }
    }

    /// <summary>
    /// The empty Namespace writes XML elements without a contract namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SisotSearchRequest
    {
        [DataMember(Name = "FolderId")]
        public int? FolderId { get; set; }

        [DataMember(Name = "ParentContainerId")]
        public int? ParentContainerId { get; set; }

        [DataMember(Name = "Barcode")]
        public string Barcode { get; set; }

        [DataMember(Name = "IsFullTree")]
        public bool IsFullTree { get; set; }

        [DataMember(Name = "IncludeChilds")]
        public bool IncludeChilds { get; set; }

        [DataMember(Name = "IncludeEmpty")]
        public bool IncludeEmpty { get; set; }

        [DataMember(Name = "MaterialId")]
        public int? MaterialId { get; set; }

        [DataMember(Name = "MaterialName")]
        public string MaterialName { get; set; }

        [DataMember(Name = "ContainerName")]
        public string ContainerName { get; set; }

        /// <summary>
        /// The only member here without an explicit Name, so it keeps the property name.
        /// </summary>
        [DataMember]
        public bool ReturnAwaiting { get; set; }

        [DataMember(Name = "PageNumber")]
        public int PageNumber { get; set; }

        [DataMember(Name = "PageSize")]
        public int PageSize { get; set; }
    }
}
