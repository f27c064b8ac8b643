/*
 * Newtonsoft.Json maps the "token" field that AuthenticateAsync returns onto Token.
 */
using Newtonsoft.Json;

namespace Obmevan.SMA.Services.Responses
{
    public class TokenResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
