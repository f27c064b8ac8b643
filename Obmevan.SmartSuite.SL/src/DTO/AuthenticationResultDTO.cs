/*
 * Holds the authenticated User, the payload that AuthenticateResponseDTO carries in its Result.
 */
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class AuthenticationResultDTO
    {
        public User User { get; set; }
    }
}
