/*
 * Carries what a password sign-in sends: domain, login and password, with the client's platform
 * number and version.
 */
namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Password sign-in request.
    /// </summary>
    public class Credentials
    {
        public string Domain { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public int OperatingSystem { get; set; }
        public string Version { get; set; }
    }
}
