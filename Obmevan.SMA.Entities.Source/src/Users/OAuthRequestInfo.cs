/*
 * Serializable OAuth settings that tell a client whether OAuth can be used and give the client
 * identifier, scope, and authorize and redirect URLs.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Users
{
    [DataContract]
    public class OAuthRequestInfo
    {
        [DataMember]
        public bool IsOAuthAvailable { get; set; }
        [DataMember]
        public string ClientId { get; set; }
        [DataMember]
        public string Scope { get; set; }
        [DataMember]
        public string AuthorizeUrl { get; set; }
        [DataMember]
        public string RedirectUrl { get; set; }
    }
}
