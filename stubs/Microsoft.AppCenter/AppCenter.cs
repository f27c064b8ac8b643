// Stands for Microsoft.AppCenter with its Analytics and Crashes services: Start records the
// secret and services, Crashes records tracked errors; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>The app secret of the last Start; null before.</summary>
        public static string AppSecret { get; private set; }

        /// <summary>Service types given to Start.</summary>
        public static IReadOnlyList<Type> StartedServices { get; private set; } = Array.Empty<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            StartedServices = services ?? Array.Empty<Type>();
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        private static readonly List<Exception> _trackedErrors = new List<Exception>();

        /// <summary>Errors tracked so far, oldest first.</summary>
        public static IReadOnlyList<Exception> TrackedErrors => _trackedErrors;

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (_trackedErrors)
                _trackedErrors.Add(exception);
        }
    }
}
