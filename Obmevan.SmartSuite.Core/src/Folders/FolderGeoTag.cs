/*
 * Adds a folder id to the inherited nullable latitude and longitude.
 */
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.Folders
{
    [DataContract]
    public class FolderGeoTag : GeoTag
    {
        [DataMember]
        public int FolderId { get; set; }
    }
}
