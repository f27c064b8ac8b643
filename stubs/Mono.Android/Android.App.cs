// Stands for Android.App of Mono.Android: the application context, activities with the lifecycle a
// host drives, and Instrumentation, which launches activities as the system does and records every
// intent started.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        private static readonly Application _context = new Application();

        public static Context Context => _context;

        /// <summary>The main thread's context, set by the host that runs the main loop; while null, calls run on the caller's thread.</summary>
        public static System.Threading.SynchronizationContext SynchronizationContext { get; set; }
    }

    public class Activity : Context
    {
        public Application Application => (Application)Application.Context;

        /// <summary>The intent that started this activity.</summary>
        public Intent Intent { get; internal set; }

        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>The user of this stand-in device allows every request; the answer comes back at once.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            lock (GrantedPermissions)
                GrantedPermissions.UnionWith(permissions);
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            IsFinishing = true;
            Instrumentation.Remove(this);
        }
    }

    public class Instrumentation
    {
        private static readonly List<Intent> _startedIntents = new List<Intent>();
        private static readonly List<Activity> _activities = new List<Activity>();

        /// <summary>Every intent passed to StartActivity, in order.</summary>
        public static IReadOnlyList<Intent> StartedIntents { get { lock (_startedIntents) return _startedIntents.ToList(); } }

        /// <summary>The activity on top of the back stack, or null once all have finished.</summary>
        public static Activity ResumedActivity { get { lock (_activities) return _activities.LastOrDefault(); } }

        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);

        public virtual void CallActivityOnResume(Activity activity) => activity.OnResume();

        /// <summary>Creates the activity the intent names, runs OnCreate and OnResume and returns it.</summary>
        public virtual Activity StartActivitySync(Intent intent)
        {
            lock (_startedIntents)
                _startedIntents.Add(intent);
            if (intent.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType))
                return null;
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            lock (_activities)
            {
                // An activity declared NoHistory leaves the back stack once another starts.
                var top = _activities.LastOrDefault();
                if (top?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    _activities.Remove(top);
                _activities.Add(activity);
            }
            CallActivityOnCreate(activity, null);
            CallActivityOnResume(activity);
            return activity;
        }

        internal static void Start(Intent intent) => new Instrumentation().StartActivitySync(intent);

        internal static void Remove(Activity activity)
        {
            lock (_activities)
                _activities.Remove(activity);
        }
    }
}
