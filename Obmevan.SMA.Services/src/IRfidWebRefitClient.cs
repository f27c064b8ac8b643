/*
 * Declares a Refit client that sends JSON: one call posts credentials and gets a token response,
 * and another posts an RFID tag with a token in the path.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Services.Responses;
using Obmevan.SMA.Entities.Source.RFID;
using Refit;
namespace Obmevan.SMA.Services
{
	[Headers("Content-Type: application/json")]
	interface IRfidWebRefitClient
	{
		
		[Post("/auth/v1/Authenticate")]
		Task<TokenResponse> AuthenticateAsync([Body] RfidCredentials rfidCredentials);
		/// <summary>
		/// The token argument fills the {token} URL segment, not the request body.
		/// </summary>
		[Post("/rfid/v1/{token}")]
		Task<bool> SendRfidTag([AliasAs("token")] string token,[Body] RfidSendTag tag);
	}
}
