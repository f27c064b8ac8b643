/*
 * Lists login states; Idle is the default value 0, and Error marks a failed attempt.
 */
namespace Obmevan.SmartSuite.PageModels.Login
{
    public enum LoggingInState
    {
        Idle,
        LoggingIn,
        SigningUp,
        Error
    }
}
