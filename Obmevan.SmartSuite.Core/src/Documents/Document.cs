/*
 * Describes one document of a material: its name, file and number, where it is read from, and the
 * folder, vendor, country and language it belongs to.
 */
namespace Obmevan.SmartSuite.Core.Entities.Documents
{
    /// <summary>
    /// SDS or vendor document of a material; ExternalUrl is where it is read from.
    /// </summary>
    public class Document
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public string DocNo { get; set; }
        public string ExternalUrl { get; set; }
        public long MaterialId { get; set; }
        /// <summary>
        /// Null when the document is tied to no folder.
        /// </summary>
        public long? FolderId { get; set; }
        public int CountryId { get; set; }
        public string CountryCode { get; set; }
        public int LanguageId { get; set; }
        public string LanguageCode { get; set; }
        public string SourceType { get; set; }
        /// <summary>
        /// Null when no vendor is set.
        /// </summary>
        public long? VendorId { get; set; }
        public string PreferredVendor { get; set; }
        public bool IsCWGold { get; set; }
        public bool IsPrivate { get; set; }
    }
}
