/*
 * Request and response for container history. The request, a data contract, names a container by
 * id and barcode. The response, a plain class, returns file bytes with a file name.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Sisot.ContainerHistory
{
    [DataContract]
    public class GetContainerHistoryRequest
    {
        [DataMember]
        public long ContainerId { get; set; }

        [DataMember]
        public string Barcode { get; set; }
    }

    public class GetContainerHistoryResponse
    {
        public byte[] FileContent { get; set; }

        public string FileName { get; set; }
    }
}
