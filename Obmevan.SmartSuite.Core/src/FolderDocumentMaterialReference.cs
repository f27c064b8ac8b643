namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Links a material to a folder it is kept in (FolderDocumentMaterialReference table).
    /// </summary>
    public class FolderDocumentMaterialReference
    {
        public long FolderId { get; set; }

        public long MaterialId { get; set; }
    }
}
