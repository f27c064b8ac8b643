namespace Obmevan.SMA.Entities.Source.Folders
{
    /// <summary>
    /// A folder of the server's folder tree.
    /// </summary>
    public class Node
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string Title { get; set; }

        public bool IsHidden { get; set; }

        public int SisotFolderType { get; set; }

        public int DefaultOwnerId { get; set; }

        public int Permission { get; set; }
    }

    /// <summary>
    /// An owner as the app lists it, mapped by name from a stored Owners row.
    /// </summary>
    public class Owner
    {
        public int OwnerId { get; set; }

        public string OwnerName { get; set; }
    }
}
