// Stands for Xamarin.Essentials MainThread: one dedicated thread plays the phone's UI thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        static readonly Thread _thread = StartThread();

        static Thread StartThread()
        {
            var thread = new Thread(() => { foreach (var action in _queue.GetConsumingEnumerable()) action(); })
            { IsBackground = true, Name = "MainThread" };
            thread.Start();
            return thread;
        }

        public static bool IsMainThread => Thread.CurrentThread == _thread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                _queue.Add(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }
    }
}
