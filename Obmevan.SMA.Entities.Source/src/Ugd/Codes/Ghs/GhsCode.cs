/*
 * Serializable hazard classification code with an optional category and a nullable link to a GHS
 * entity.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs
{
    [DataContract]
    public class GhsCode
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string CategoryName { get; set; }

        [DataMember]
        public string CategoryShortName { get; set; }

        [DataMember]
        public string FullCodeName
        {
            // Appends the short category in parentheses when present; Code "X1" with category
            // "Cat" gives "X1 (Cat)", and with no category gives "X1".
            get
            {
                return string.IsNullOrEmpty(CategoryShortName)
                    ? Code
                    : Code + " (" + CategoryShortName + ")";
            }
            // The empty setter lets serializers assign the member while the value stays computed.
            protected set { }
        }

        [DataMember]
        public long? GhsEntityId { get; set; }
    }
}
