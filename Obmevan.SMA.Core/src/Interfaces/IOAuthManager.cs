/*
 * Contract for replacing the access token and its secret together in one call.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface IOAuthManager
    {
        void UpdateAccessTokenAndSecret(string accessToken, string accessTokenSecret);
    }
}
