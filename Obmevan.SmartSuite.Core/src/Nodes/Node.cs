/*
 * Tree node that bundles display data, attributes, an optional address and a list of child nodes.
 * Every constructor chains back to the parameterless one, so Data, Attributes and Children exist
 * before any field is assigned. Each longer constructor adds a few attributes on top of a shorter
 * one. No constructor sets the address members or the delivery-folder id.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.Nodes
{
    public class Node
    {
        public string ParentId { get; set; }

        public List<Node> Children { get; set; }

        public string State { get; set; }

        public Data Data { get; set; }

        public Attributes Attributes { get; set; }

        public Address Address { get; set; }

        public FolderAddressType FolderAddressType { get; set; }

        public int? AnotherDeliveryAddressFolderId { get; set; }

        public Node()
        {
            Data = new Data();
            Attributes = new Attributes();
            Children = new List<Node>();
        }

        /// <summary>
        /// The type argument goes into Attributes.ParentType, not Attributes.Type, and the node id
        /// is kept only in Attributes.Id.
        /// </summary>
        public Node(string id, string title, string state, int type)
            : this()
        {
            Attributes.ParentType = type;
            Attributes.Id = id;
            Data.Title = title;
            State = state;
        }

        /// <summary>
        /// Stores parentId both on the node and in Attributes.ParentId, so a later change to one
        /// does not update the other.
        /// </summary>
        public Node(string id, string title, string state, int type, string parentId)
            : this(id, title, state, type)
        {
            this.ParentId = parentId;
            Attributes.ParentId = parentId;
        }

        public Node(string id, string title, string state, int type, string parentId, bool isSelected)
            : this(id, title, state, type)
        {
            this.ParentId = parentId;
            Attributes.ParentId = parentId;
            Attributes.IsSelectedInVendorTree = isSelected;
        }

        public Node(string id, string title, string state, int type, string parentId, int currentType)
            : this(id, title, state, type, parentId)
        {
            Attributes.EntityType = currentType;
        }

        /// <summary>
        /// parentType replaces the ParentType that the chained constructor set from type. For
        /// example, type 1 with parentType 7 leaves ParentType as 7.
        /// </summary>
        public Node(string id, string title, string state, int type, string parentId, int parentType, bool isPtn)
            : this(id, title, state, type, parentId)
        {
            Attributes.IsPtn = isPtn;
            Attributes.ParentType = parentType;
        }

        /// <summary>
        /// Chains through the currentType constructor, so EntityType and Type both end up as
        /// currentType while ParentType keeps type. The optional arguments default to false, zero
        /// or null.
        /// </summary>
        public Node(string id, string title, string state, int type, string parentId, int currentType, string permission, bool isSystem, bool isTrash, bool isHidden, bool isPtn = false, int folderType = 0, bool isOwner = false, int folderSubType = 0,  bool isAddress = false, int? defaultOwnerId = null)
            : this(id, title, state, type, parentId, currentType)
        {
            Attributes.Type = currentType;
            Attributes.Permission = permission;
            Attributes.IsSystem = isSystem;
            Attributes.IsTrash = isTrash;
            Attributes.IsHidden = isHidden;
            Attributes.IsPtn = isPtn;
            Attributes.FolderType = folderType;
            Attributes.FolderSubType = folderSubType;
            Attributes.IsOwner = isOwner;
            Attributes.DefaultOwnerId = defaultOwnerId;
            Attributes.IsAddress = isAddress;
        }
    }
}
