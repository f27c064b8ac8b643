/*
 * Request body holding one password for the server to check.
 */
namespace Obmevan.SmartSuite.SL.DTO
{
    public class CheckPasswordRequestDTO
    {
        public string Password { get; set; }
    }
}
