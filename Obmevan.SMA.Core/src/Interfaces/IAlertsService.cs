/*
 * Contract for showing an alert with a title, a message and an optional cancel button.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface IAlertsService
    {
        void ShowAlert(string title, string message, bool isCancelButton);
    }
}
