/*
 * Wraps one message string, which JsonProperty serializes under the lowercase JSON key "message".
 */
using Newtonsoft.Json;

namespace Obmevan.SMA.Entities.Source.RFID
{
    public class RfidSendTag
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
