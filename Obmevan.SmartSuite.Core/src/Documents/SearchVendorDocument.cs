using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.Documents
{
    /// <summary>
    /// Vendor documents of a material in a folder; IsShowOwn adds the user's own documents.
    /// </summary>
    public class SearchVendorDocumentRequest
    {
        public long? FolderId { get; set; }
        public int MaterialId { get; set; }
        public bool IsShowOwn { get; set; }
    }

    /// <summary>
    /// Found documents and the vendors they can be filtered by.
    /// </summary>
    public class SearchVendorDocumentResponse
    {
        public List<Document> Documents { get; set; }
        public VendorDocumentFilter Filter { get; set; }
    }

    /// <summary>
    /// Filter choices offered with a vendor document search.
    /// </summary>
    public class VendorDocumentFilter
    {
        public List<VendorFilterItem> VendorFilter { get; set; }
    }

    /// <summary>
    /// One vendor to filter by.
    /// </summary>
    public class VendorFilterItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
