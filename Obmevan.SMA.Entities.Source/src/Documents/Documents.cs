namespace Obmevan.SMA.Entities.Source.Documents
{
    /// <summary>
    /// Asks the server for the vendor SDS document of a material.
    /// </summary>
    public class VendorDocumentRequest
    {
        public long MaterialId { get; set; }
    }

    /// <summary>
    /// The vendor SDS document found for a material.
    /// </summary>
    public class VendorDocumentResponse
    {
        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public string CountryName { get; set; }

        public string DocumentName { get; set; }

        public string DocumentNumber { get; set; }

        public string CasNo { get; set; }
    }

    public enum DocumentTypeEnum
    {
        Vendor
    }

    public enum SearchDocumentParametersEnum
    {
        DocumentName,
        DocumentNo,
        CASNo
    }
}
