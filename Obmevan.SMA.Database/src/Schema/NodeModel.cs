/*
 * Describes a folder node in NodeTable. Each node points to its parent by ParentId and stores a
 * title, a permission number, system, trash, hidden and children flags, a type number and a
 * default owner id.
 */
using Obmevan.SMA.Entities.Source.Items;
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("NodeTable")]
    public class NodeModel
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Title { get; set; }

        public int Permission { get; set; } 

        public bool IsSystem { get; set; }
        public bool IsTrash { get; set; }
        public bool IsHidden { get; set; }
        public bool HasChildren { get; set; }
        public int SisotFolderType { get; set; }
        public int DefaultOwnerId { get; set; }
    }
}
