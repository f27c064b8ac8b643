/*
 * Refit interface for the RFID web API, where AuthenticateAsync posts credentials as JSON and
 * yields a token that SendRfidTag then passes in the Authorization header when it posts a tag.
 */
using Obmevan.SMA.Entities.Source.RFID;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Services.Responses;
using Refit;
using System.Threading.Tasks;

namespace Obmevan.SMA.Services
{
    public interface IRfidWebRefitClient
    {
        [Post("/Authentication/authenticate")]
        Task<TokenResponse> AuthenticateAsync([Body(BodySerializationMethod.Json)] RfidCredentials rfidCredentials);

        /// <summary>
        /// The token string goes out as the header value exactly as given, so the caller must
        /// include any scheme prefix.
        /// </summary>
        [Post("/ApiScanner/SendRfidTag")]
        Task<bool> SendRfidTag([Header("Authorization")]string token, [Body(BodySerializationMethod.Json)] RfidSendTag tag);
    }
}
