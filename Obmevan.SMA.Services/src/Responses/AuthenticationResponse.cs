/*
 * Result for authentication requests, carrying a string Result and an AuthenticationResponseStatus
 * that starts as OK.
 */
using Obmevan.SMA.Services.Enums;
using Newtonsoft.Json;

namespace Obmevan.SMA.Services.Responses
{
    public class AuthenticationResponse : RequestResult<string, AuthenticationResponseStatus>
    {
        public AuthenticationResponse() : base()
        {
            Status = AuthenticationResponseStatus.OK;
        }
    }
}
