// Stands for Android.Views, Android.Widget and Android.Webkit of Mono.Android: a view tree that holds
// its children, a web view that remembers what it was told to load, and the cookie store.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }

        public Color BackgroundColor { get; private set; }

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        protected internal virtual void OnAttachedToWindow()
        {
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        /// <summary>
        /// Android throws when the child already has a parent; this stub adds it again. It also
        /// never calls OnAttachedToWindow.
        /// </summary>
        public void AddView(View child)
        {
            _children.Add(child);
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }

        public virtual void OnViewAdded(View child)
        {
        }

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }
            public View Child { get; }
        }
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3
    }

    public class LayoutInflater : Java.Lang.Object
    {
    }
}

namespace Android.Widget
{
    public class Button : Views.View
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ListView : Views.ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
    }

    public class WebView : Views.View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        /// <summary>
        /// Nothing is fetched or shown in this stub; Url just returns the last string given.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }

    /// <summary>The device's cookie store: cookie lines kept per URL.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, List<string>> _cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>
        /// Android parses the cookie and replaces one of the same name for that domain; this stub
        /// appends the raw line under the exact URL string, so repeats pile up.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            lock (_cookies)
            {
                if (!_cookies.TryGetValue(url, out var list))
                    _cookies[url] = list = new List<string>();
                list.Add(value);
            }
        }

        public bool HasCookies() { lock (_cookies) return _cookies.Count > 0; }

        public void RemoveAllCookies(IValueCallback callback)
        {
            lock (_cookies) _cookies.Clear();
            callback?.OnReceiveValue(null);
        }

        public void RemoveAllCookie() => RemoveAllCookies(null);

        public void RemoveSessionCookie()
        {
            // Session cookies are those set without an expiry.
            lock (_cookies)
                foreach (var list in _cookies.Values)
                    list.RemoveAll(c => c.IndexOf("expires=", StringComparison.OrdinalIgnoreCase) < 0 && c.IndexOf("max-age=", StringComparison.OrdinalIgnoreCase) < 0);
        }

        public void Flush()
        {
        }
    }
}
