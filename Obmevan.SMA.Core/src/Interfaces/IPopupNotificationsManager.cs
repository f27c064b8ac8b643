/*
 * Contract for popups with a title, a message, two button texts and two commands; the second
 * variant also returns a bool that callers can await.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IPopupNotificationsManager
    {
        Task ShowNotificationAsync(string title, string message, string okButtonText, string cancelButtonText, ICommand okButtonCommand, ICommand cancelButtonCommand);

        Task<bool> ShowNotificationWithCallbackAsync(string title, string message, string okButtonText, string cancelButtonText, ICommand okButtonCommand, ICommand cancelButtonCommand);
    }
}
