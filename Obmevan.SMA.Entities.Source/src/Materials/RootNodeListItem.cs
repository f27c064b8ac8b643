namespace Obmevan.SMA.Entities.Source.Materials
{
    /// <summary>
    /// A row of the folder browser: a folder, or ".." for the way up.
    /// </summary>
    public class RootNodeListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsContainer { get; set; }

        public int? ParentId { get; set; }

        public int? SisotFolderType { get; set; }

        public int DefaultOwnerId { get; set; }
    }
}
