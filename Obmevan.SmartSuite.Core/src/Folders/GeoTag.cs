/*
 * Data-contract pair of latitude and longitude, each nullable so an unset coordinate stays
 * distinct from zero.
 */
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.Folders
{
    [DataContract]
    public class GeoTag
    {
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }
    }
}
