/*
 * Declares a single call that shows an alert with a title and message.
 */
namespace Obmevan.SMA.Services
{
    public interface IAlertService
    {
        void ShowAlert(string title, string message);
    }
}
