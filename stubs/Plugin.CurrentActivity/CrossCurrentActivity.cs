// Stands for Plugin.CurrentActivity: holds the activity the app put in front.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; set; }

            /// <summary>
            /// Only stores the activity, whereas the plugin's Init also hooks the app's lifecycle
            /// so that Activity follows later activities.
            /// </summary>
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}
