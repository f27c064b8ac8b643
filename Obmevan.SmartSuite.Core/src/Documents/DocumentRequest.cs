using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.Documents
{
    /// <summary>
    /// Document query for one material; a null FolderId leaves the folder out.
    /// </summary>
    public class DocumentRequest
    {
        public long MaterialId { get; set; }
        public long? FolderId { get; set; }
        public string VendorGroup { get; set; }
        public int LanguageCode { get; set; }
        public int CountryCode { get; set; }
        public bool HideGold { get; set; }
        public bool ShowOnlyGold { get; set; }
    }

    /// <summary>
    /// Documents of several materials and vendors in one folder.
    /// </summary>
    public class GetDocumentsRequest
    {
        public long FolderId { get; set; }
        public List<long> MaterialIds { get; set; }
        public List<long> VendorIds { get; set; }
    }

    /// <summary>
    /// A downloaded document to open by its file name.
    /// </summary>
    public class OpenDocumentRequest
    {
        public string FileName { get; set; }
    }
}
