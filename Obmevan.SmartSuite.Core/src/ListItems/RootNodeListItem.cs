/*
 * Extends the list entry with tree placement and counts of folders, documents and chemicals. A
 * null ParentId means no parent is set, and each count defaults to zero.
 */
namespace Obmevan.SmartSuite.Core.Entities.ListItems
{
    public class RootNodeListItem : BaseListItem
    {
        public bool IsContainer { get; set; }

        public int? ParentId { get; set; }

        public int? SisotFolderType { get; set; }

        public int DefaultOwnerId { get; set; }

        public int FoldersCount { get; set; }

        public int DocumentsCount { get; set; }

        public int ChemicalsCount { get; set; }
    }
}
