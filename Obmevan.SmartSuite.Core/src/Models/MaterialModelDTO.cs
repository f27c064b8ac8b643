namespace Obmevan.SmartSuite.Core.Models
{
    /// <summary>
    /// Material row with its hazard rating, as the storage queries read it.
    /// </summary>
    public class MaterialModelDTO
    {
        public long Id { get; set; }

        public long MaterialId { get; set; }

        public string Name { get; set; }

        public string CwNo { get; set; }

        public string Cas { get; set; }

        public int? HazardRating { get; set; }
    }

    /// <summary>
    /// Folder row with the counts of its sub-folders and materials.
    /// </summary>
    public class FolderModelDTO
    {
        public long FolderId { get; set; }

        public long? ParentFolderId { get; set; }

        public string Name { get; set; }

        public bool IsSystemFolder { get; set; }

        public int SubFoldersCount { get; set; }

        public int MaterialsCount { get; set; }
    }
}
