/*
 * Adds domain, username and a success flag to the authentication result.
 */
namespace Obmevan.SMA.Entities.Source.Users
{
    public class AuthSsoResponse: AuthResponse
    {
        public string Domain { get; set; }
        public string Username { get; set; }
        public bool Result { get; set; }
    }
}
