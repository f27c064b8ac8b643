/*
 * Renders CustomWebView on Android, keeping the native view transparent and loading a file each
 * time the element raises DocumentLoaded. The path in the event tuple picks the background colour,
 * and its flag chooses between the bundled viewer page and opening the file directly.
 */
using System;
using Android.App;
using Android.Content;
using Obmevan.SmartSuite.Android.Renderers;
using Obmevan.SmartSuite.Controls;
using Obmevan.SmartSuite.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]

namespace Obmevan.SmartSuite.Android.Renderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
	    private CustomWebView _customWebView;

	    public CustomWebViewRenderer(Context context) : base(context)
        {
        }
        
	    protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
	    {
		    base.OnElementChanged(e);

		    if (e.NewElement != null)
		    {
				_customWebView = (CustomWebView) Element;

				_customWebView.DocumentLoaded += CustomWebViewDocumentLoaded;
				Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
		    }
		}

	    protected override void Dispose(bool disposing)
	    {
		    // Detaches from the element's event; _customWebView is set only once an element
		    // arrives in OnElementChanged.
		    _customWebView.DocumentLoaded -= CustomWebViewDocumentLoaded;
		    base.Dispose(disposing);
	    }

        public void CustomWebViewDocumentLoaded(object sender, Tuple<string, bool> tuple)
        {
			if (Control == null)
			{
				return;
			}
			Control.Settings.AllowUniversalAccessFromFileURLs = false;
			Control.ClearCache(true);
			var isDefault = tuple.Item2;
			// File pages may read other file URLs only when the bundled viewer is used.
			Control.Settings.AllowFileAccessFromFileURLs = isDefault;
			var path = tuple.Item1;
			if (path.Contains(".txt")  || path.Contains(".html"))
			{
				Control.SetBackgroundColor(global::Android.Graphics.Color.White);
			}   
			else
			{
				Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
			}

			Control.LoadUrl(isDefault
								? "file:///android_asset/web/viewer.html?file=" + path
								: "file://" + path);
        }
	}
}
