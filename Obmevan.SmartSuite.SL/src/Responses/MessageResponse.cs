/*
 * A code-and-message pair that Json.NET binds to the JSON keys "code" and "message".
 */
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class MessageResponse 
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
