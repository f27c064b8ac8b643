/*
 * Authentication outcome carrying a token and the user. Status starts as Success, so IsSuccess
 * stays true until a caller sets another status.
 */
using Obmevan.SmartSuite.SL.DTO;
using Obmevan.SmartSuite.SL.Enums;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class AuthenticationResponse : RequestResult<AuthenticationResultDTO, AuthenticationResponseStatus>
    {
        public string Token { get; set; }
        public bool IsSuccess { get { return Status == AuthenticationResponseStatus.Success; } }

        public AuthenticationResponse()
        {
            Status = AuthenticationResponseStatus.Success;
        }
    }
}
