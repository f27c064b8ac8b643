// Stands for Rg.Plugins.Popup's PopupPage: a page shown over the current one (here a ContentPage).
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
