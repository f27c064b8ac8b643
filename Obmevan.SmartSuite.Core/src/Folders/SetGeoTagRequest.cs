using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.Folders
{
    /// <summary>
    /// Sets or resets the location of a folder.
    /// </summary>
    [DataContract]
    public class SetGeoTagRequest : GeoTag
    {
        [DataMember]
        public long FolderId { get; set; }
    }
}
