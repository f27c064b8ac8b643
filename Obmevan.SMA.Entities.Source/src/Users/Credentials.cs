using System;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Users
{
    /// <summary>
    /// An empty namespace and fixed member names keep the serialized names plain, so renaming a
    /// property does not change the wire format.
    /// </summary>
    [DataContract(Name = "Credentials", Namespace = "")]
    public class Credentials
    {
        /// <summary>
        /// Domain name
        /// </summary>
        [DataMember(Name = "Domain")]
        public string Domain { get; set; }

        /// <summary>
        /// User login
        /// </summary>
        [DataMember(Name = "Login")]
        public string Login { get; set; }

        /// <summary>
        /// User password for auth
        /// </summary>
        [DataMember(Name = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// OC number
        /// </summary>
        [DataMember(Name = "OperatingSystem")]
        public int OperatingSystem { get; set; }

        /// <summary>
        /// Sma version, dont use now
        /// </summary>
        [DataMember(Name = "Version")]
        public string Version { get; set; }
    }
}
