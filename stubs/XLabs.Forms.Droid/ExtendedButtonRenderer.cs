// Stands for XLabs.Forms.Controls.ExtendedButtonRenderer of XLabs.Forms.Droid: the Android button
// renderer that the app's button renderer extends.
using Xamarin.Forms.Platform.Android;

namespace XLabs.Forms.Controls
{
    public class ExtendedButtonRenderer : ButtonRenderer
    {
    }
}
