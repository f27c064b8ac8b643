namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Single sign-on token and provider addresses sent for sign-in; Hash signs the request.
    /// </summary>
    public class SsoCredentials
    {
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Token { get; set; }
        public string UserInfoUrl { get; set; }
        public string TokenInfoUrl { get; set; }
        public int OperatingSystem { get; set; }
        public string Version { get; set; }
        public string Hash { get; set; }
    }
}
