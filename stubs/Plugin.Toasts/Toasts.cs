// Stands for Plugin.Toasts (Toasts.Forms.Plugin): local notifications. The stand-in keeps each
// notification it is asked to show, in order, for the host to display.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public interface INotificationOptions
    {
        string Title { get; }
        string Description { get; }
        bool ClearFromHistory { get; }
    }

    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public bool ClearFromHistory { get; set; }
    }

    public interface IToastNotificator
    {
        Task Notify(INotificationOptions options);
    }
}

namespace Toasts.Forms.Plugin.Droid
{
    using global::Plugin.Toasts;

    public class ToastNotification : IToastNotificator
    {
        private readonly List<INotificationOptions> _shown = new List<INotificationOptions>();

        /// <summary>Notifications shown so far, oldest first.</summary>
        public IReadOnlyList<INotificationOptions> Shown => _shown;

        public Task Notify(INotificationOptions options)
        {
            lock (_shown)
                _shown.Add(options);
            return Task.CompletedTask;
        }
    }
}
