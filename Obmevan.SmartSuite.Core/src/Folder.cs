using Obmevan.SmartSuite.Core.Enums;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Folder of the user's tree, stored as the Folder table; root folders have no parent.
    /// </summary>
    public class Folder
    {
        [SQLite.PrimaryKey]
        public long FolderId { get; set; }

        public long? ParentFolderId { get; set; }

        public string Name { get; set; }

        public bool IsSystemFolder { get; set; }

        public bool IsReadOnly { get; set; }

        public FolderPermissionEnum Permission { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public bool IsDocumentDataDownloaded { get; set; }
    }
}
