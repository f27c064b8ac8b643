/*
 * Result codes for an authentication attempt, zero meaning success.
 */
namespace Obmevan.SMA.Services.Enums
{
    public enum AuthenticationResponseStatus
    {
        OK = 0,
        NoInternet = 1,
        UnexpectedError = 2,
        InvalidCredentials = 3,
        ValidationError = 4,
    }
}
