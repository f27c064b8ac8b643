/*
 * Data-contract request that carries a file's full path and raw bytes, alongside an integer
 * container id.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchDocuments
{
    [DataContract]
    public class AttachmentFileRequest
    {
        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public int ContainerId { get; set; }
    }
}
