/*
 * Carries a numeric result code and a message returned by authentication.
 */
namespace Obmevan.SMA.Entities.Source
{
    public class AuthResponse
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
