namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// The "up one level" row of the folder tree.
    /// </summary>
    public class ParentLevelModel : BaseModel
    {
        public long FolderId { get; set; }
    }

    /// <summary>
    /// A country, language or vendor row of the Smart V document filter.
    /// </summary>
    public class SmartVFilterListViewModel : BaseModel
    {
        public long MaterialId { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// A document row of the Smart V document filter.
    /// </summary>
    public class SmartVFilterPDFModel : BaseModel
    {
        public string Title { get; set; }

        public string DocumentName { get; set; }

        public string ExternalURL { get; set; }

        public bool IsCWGold { get; set; }

        public bool IsPrivateVendorDocument { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Element type of BasePageModel.FolderMaterialsList.
    /// </summary>
    public class FolderMaterialsModel : BaseModel
    {
    }
}
