/*
 * Plain domain, username and password set with no serialization attributes.
 */
namespace Obmevan.SMA.Entities.Source.Users
{
    public class RfidCredentials
    {
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
