/*
 * Data-contract response holding two parallel groups of the same four values: path, document id,
 * updated flag and product id. One group has an Edit suffix. Each field is set on its own, and
 * nothing in the type keeps the two groups consistent.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchDocuments
{
    [DataContract]
    public class AttachmentFileResponse
    {
        [DataMember]
        public string FullPathEdit { get; set; }

        [DataMember]
        public int DocumentIdEdit { get; set; }

        [DataMember]
        public bool IsFileUpdatedEdit { get; set; }

        [DataMember]
        public long ProductIdEdit { get; set; }

        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public int DocumentId { get; set; }

        [DataMember]
        public bool IsFileUpdated { get; set; }

        [DataMember]
        public long ProductId { get; set; }
    }
}
