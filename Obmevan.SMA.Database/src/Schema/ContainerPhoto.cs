/*
 * Declares two photo records: ContainerPhoto describes a photo file by path, size and name under
 * an auto-incremented nullable Id, and RemovedContainerPhoto links a container id or barcode and
 * photo id to a document id.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    public class ContainerPhoto
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public long? ContainerId { get; set; }
        public string Barcode { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public string Name { get; set; }
    }

    public class RemovedContainerPhoto
    {
        public long? ContainerId { get; set; }
        public string Barcode { get; set; }
        public int? Id { get; set; }
        public int DocumentId { get; set; }
    }
}
