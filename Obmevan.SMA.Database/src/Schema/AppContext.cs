/*
 * Holds current selections in the AppContext table: the current container, the latest folder and
 * owner by both name and id, a mode number and a domain flag.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("AppContext")]
    public class AppContext
    {
        public int CurrentContainerId { get; set; }
        public string SelectedLatestFolder { get; set; }
        public int SelectedLatestFolderId { get; set; }
        public string SelectedLatestOwner { get; set; }
        public int SelectedLatestOwnerId { get; set; }
        public int ModeId { get; set; }
        public bool IsDomainContainerTypes { get; set; }
    }
}
