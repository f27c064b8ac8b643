/*
 * Maps each folder, keyed by FolderId, to an owner list string and an optional special container
 * owner id.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("OwnersByFolderTable")]
    public class AllOwnersByFolder
    {
        [PrimaryKey]
        [Column("FolderId")]
        public int FolderId { get; set; }
        public int? SpecialContainerOwnerId { get; set; }
        public string ListOfOwners { get; set; }
    }
}
