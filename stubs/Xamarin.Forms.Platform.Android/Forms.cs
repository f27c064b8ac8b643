// Stands for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android: Init installs platform services
// that run Forms on plain .NET (no screen: main-thread calls go to the main thread's context when the
// host set one, else run inline; timers and animation ticks run on the main thread too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            DependencyService.Register<IDeserializer, InMemoryDeserializer>();
            IsInitialized = true;
        }

        private sealed class HeadlessPlatformServices : IPlatformServices
        {
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            /// <summary>
            /// Fixed at Light in this stub, whereas Android follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            private static SynchronizationContext Main => global::Android.App.Application.SynchronizationContext;
            public bool IsInvokeRequired => Main != null && SynchronizationContext.Current != Main;
            public string RuntimePlatform => Device.Android;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 12 : size == NamedSize.Large ? 18 : 14;
            public void BeginInvokeOnMainThread(Action action)
            {
                if (Main == null)
                    action();
                else
                    Main.Post(_ => action(), null);
            }
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }
            public Ticker CreateTicker() => new HeadlessTicker();
            /// <summary>
            /// These services throw NotSupportedException in this stub. On Android, Xamarin.Forms
            /// computes the hashes, resolves colours and native sizes, fetches streams, gives
            /// storage, opens URIs and quits the app.
            /// </summary>
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }

        /// <summary>A portrait phone screen of 1080x1920 pixels at scale 3.</summary>
        private sealed class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        private sealed class HeadlessTicker : Ticker
        {
            private Timer _timer;
            // Signals go to the thread that started the animations (the main thread), never to the timer's.
            protected override void EnableTimer()
            {
                var main = global::Android.App.Application.SynchronizationContext ?? SynchronizationContext.Current;
                _timer = new Timer(_ =>
                {
                    if (main == null) Device.BeginInvokeOnMainThread(() => SendSignals());
                    else main.Post(__ => SendSignals(), null);
                }, null, 16, 16);
            }
            protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
        }

        private sealed class HeadlessSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private sealed class InMemoryDeserializer : IDeserializer
        {
            private IDictionary<string, object> _properties = new Dictionary<string, object>();
            /// <summary>
            /// Properties live only in this object, so nothing survives the process. Xamarin.Forms,
            /// by contrast, writes Application.Properties to a file in the app's storage.
            /// </summary>
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(_properties);
            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                _properties = new Dictionary<string, object>(properties);
                return Task.CompletedTask;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
