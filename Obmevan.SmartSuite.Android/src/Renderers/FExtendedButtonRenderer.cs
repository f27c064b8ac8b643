/*
 * Replaces the renderer for every Xamarin.Forms Button with one built on the XLabs extended button
 * renderer; after the base setup it removes all padding from the native control so the content can
 * use the whole button area.
 */
using Android.Content;
using Android.Support.V4.Graphics;
using Android.Support.V7.Widget;
using Obmevan.SmartSuite.Android.Renderers;
using Xamarin.Forms.Platform.Android.AppCompat;
using AView = Android.Views.View;
using ALayoutInflater = Android.Views.LayoutInflater;
using ListView = Android.Widget.ListView;
using Xamarin.Forms.Platform.Android;
using XLabs.Forms.Controls;
using Xamarin.Forms;
using Android.Graphics;
using Obmevan.SmartSuite;
using Button = Xamarin.Forms.Button;

[assembly: ExportRenderer(typeof(Button), typeof(FExtendedButtonRenderer))]
namespace Obmevan.SmartSuite.Android.Renderers
{
    public class FExtendedButtonRenderer : ExtendedButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Skips the padding change when the element or the native control is missing.
            if (Element == null || Control == null)
                return;
            
            Control.SetPadding(0, 0, 0, 0); 
        }
    }
}
