using Android.Views;

namespace Obmevan.SmartSuite.Android.Renderers
{
    public partial class CustomNavigationPageRenderer
    {
        /// <summary>
        /// The toolbar adds its title view once a title is set; the title colour is applied again then.
        /// </summary>
        private void Toolbar_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            _toolbar.SetTitleTextColor(global::Android.Graphics.Color.Aqua);
        }
    }
}
