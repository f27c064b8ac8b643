/*
 * Newtonsoft.Json maps a JSON body's "message" field onto Message.
 */
using Newtonsoft.Json;

namespace Obmevan.SMA.Services.Responses
{
    public class MessageResponse
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
