/*
 * Request body holding the new password for a password change.
 */
namespace Obmevan.SmartSuite.SL.DTO
{
    public class ChangePasswordRequestDTO
    {
        public string NewPassword { get; set; }
    }
}
