// Stands for the Android support libraries (Xamarin.Android.Support.v4/v7 bindings): ContextCompat and
// ActivityCompat permission calls, DrawerLayout, the AppCompat activity and Toolbar.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }

    public class FragmentManager : Java.Lang.Object
    {
    }
}

namespace Android.Support.V4.Graphics
{
    /// <summary>Named by a using directive only.</summary>
    public static class ColorUtils
    {
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        /// <summary>
        /// Gravity is compared as a plain number here, so Start does not match a Left drawer as it
        /// can on Android.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => OpenGravity == gravity;

        private int? OpenGravity { get; set; }

        /// <summary>
        /// This stub needs no drawer child with that gravity, whereas Android throws when none
        /// exists.
        /// </summary>
        public void OpenDrawer(int gravity) => OpenGravity = gravity;
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        private View.IOnClickListener _navigationListener;

        public Toolbar(Context context) : base(context)
        {
        }

        public Color TitleTextColor { get; private set; }

        public void SetTitleTextColor(Color color) => TitleTextColor = color;

        public void SetNavigationOnClickListener(View.IOnClickListener listener) => _navigationListener = listener;

        /// <summary>A tap on the navigation button.</summary>
        public void PerformNavigationClick() => _navigationListener?.OnClick(this);
    }
}
