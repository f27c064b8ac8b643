using System;

namespace Obmevan.SMA.Entities.Source.Users
{
    /// <summary>
    /// Simple credentials for SSO auth
    /// </summary>
    public class SsoCredentials
    {
        /// <summary>
        /// Domain name
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// User name and token checked against the given info URLs.
        /// </summary>
        public string Username { get; set; }
        public string Token { get; set; }
        public string UserInfoUrl { get; set; }
        public string TokenInfoUrl { get; set; }
        /// <summary>
        /// OC number
        /// </summary>
        public int OperatingSystem { get; set; }
        /// <summary>
        /// Sma version, dont use now
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Hash verification
        /// </summary>
        public string Hash { get; set; }
    }
}
