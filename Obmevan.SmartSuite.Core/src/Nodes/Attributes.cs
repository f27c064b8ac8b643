/*
 * Per-node flags and identifiers carried alongside a Node. The Node constructors fill the id,
 * parent, type, permission and folder fields, and every other member keeps its default of false,
 * zero or null until it is set directly. Ids here are strings, while the owner id is a nullable
 * int.
 */
namespace Obmevan.SmartSuite.Core.Entities.Nodes
{
    public class Attributes
    {
        public string Id { get; set; }

        public string Href { get; set; }

        public int ParentType { get; set; }

        public string ParentId { get; set; }

        public string CatId { get; set; }

        public int Type { get; set; }
        /// <summary>
        /// The fullest Node constructor stores the same currentType here and in Type, while the
        /// shorter currentType constructor sets only this member.
        /// </summary>
        public int EntityType { get; set; }

        public string Permission { get; set; }

        public bool IsSystem { get; set; }

        public bool IsTrash { get; set; }

        public bool IsHidden { get; set; }

        public bool HasChildren { get; set; }

        public int FolderFlags { get; set; }

        public bool IsPtn { get; set; }

        public int FolderType { get; set; }

        public int FolderSubType { get; set; }

        public bool ReconciliationProblem { get; set; }

        public bool IsOwner { get; set; }

        public int? DefaultOwnerId { get; set; }

        public bool IsAddress { get; set; }

        public int StoreId { get; set; }

        public bool IsOwnAddressFilled { get; set; }

        public bool IsSelectedInVendorTree { get; set; }

        public bool IsWasteCenter { get; set; }
    }
}
