// Stands for Android on this machine: the launcher starts SplashActivity through the Mono.Android
// stand-in, the screen is printed as text (title, visible labels, entries, buttons, list rows,
// toolbar items, alerts) and typed lines stand for touch: type <field> <text>, tap <text>, back,
// screen, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Obmevan.SmartSuite.Android;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;

namespace AndroidHost
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var host = new Host(Console.Out);
            host.Launch();
            string line;
            while ((line = Console.ReadLine()) != null && host.Execute(line))
            {
            }
        }
    }

    /// <summary>What the phone shows and how a finger reaches it.</summary>
    public class Host
    {
        private readonly TextWriter _out;
        private readonly List<(string Text, Action Touch)> _targets = new List<(string, Action)>();
        private readonly List<(string Name, Entry Entry)> _fields = new List<(string, Entry)>();
        private AlertArguments _alert;
        private ActionSheetArguments _sheet;
        private readonly MainLooper _main = new MainLooper();
        private bool _busy;

        public Host(TextWriter output)
        {
            _out = output;
            global::Android.App.Application.SynchronizationContext = _main;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => _alert = a);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => _sheet = a);
        }

        /// <summary>Starts the app as the launcher does and prints its first screen.</summary>
        public void Launch()
        {
            var before = Application.Current;
            _main.Run(() => new Instrumentation().StartActivitySync(new Intent(global::Android.App.Application.Context, typeof(SplashActivity))));
            for (var i = 0; i < 600 && (Application.Current == before || Application.Current.MainPage == null); i++)
                Thread.Sleep(50);
            Settle();
        }

        /// <summary>Runs one typed line and prints the screen after it; false on quit or when the app has closed.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            var verb = line.Split(' ')[0].ToLowerInvariant();
            var rest = line.Substring(verb.Length).Trim();
            return _main.Run(() => Execute(verb, rest)) && Settle();
        }

        private bool Execute(string verb, string rest)
        {
            Render();
            switch (verb)
            {
                case "quit":
                    return false;
                case "screen":
                    break;
                case "back":
                    if (!Answer(false, null))
                        Instrumentation.ResumedActivity?.OnBackPressed();
                    break;
                case "tap":
                    var touch = Find(rest);
                    if (touch == null)
                        _out.WriteLine($"? nothing to tap named '{rest}'");
                    else
                        touch();
                    break;
                case "type":
                    var field = _fields.Where(f => rest.StartsWith(f.Name + " ", StringComparison.OrdinalIgnoreCase) || rest.Equals(f.Name, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(f => f.Name.Length).FirstOrDefault();
                    if (field.Entry == null)
                        _out.WriteLine($"? no field for '{rest}'");
                    else
                        field.Entry.Text = rest.Substring(field.Name.Length).Trim();
                    break;
                default:
                    _out.WriteLine("? commands: type <field> <text>, tap <text>, back, screen, quit");
                    break;
            }
            return true;
        }

        /// <summary>Waits until the app's work is done and the screen stops changing, then prints it; false once the app has closed.</summary>
        private bool Settle()
        {
            string last = null;
            for (int i = 0, same = 0; i < 600 && same < 100 && (same < 3 || _busy || _main.Busy); i++)
            {
                Thread.Sleep(100);
                var now = _main.Run(Render);
                same = now == last ? same + 1 : 0;
                last = now;
                if (_alert != null || _sheet != null)
                    break;
            }
            if (Instrumentation.ResumedActivity == null)
            {
                _out.WriteLine("(app closed)");
                return false;
            }
            _out.Write(_main.Run(Render));
            _out.Flush();
            return true;
        }

        /// <summary>The current screen as text; collects what can be tapped and typed into.</summary>
        private string Render()
        {
            _targets.Clear();
            _fields.Clear();
            _busy = false;
            var text = new StringBuilder();
            var root = Application.Current?.MainPage;
            if (root == null)
                return "(no screen)\n";
            foreach (var page in new[] { root }.Concat(root.Navigation.ModalStack).SelectMany(Pages).ToList())
                page.IsPlatformEnabled = true;
            var chain = new List<Page>();
            var shown = root.Navigation.ModalStack.LastOrDefault() ?? root;
            while (true)
            {
                chain.Add(shown);
                var inner = shown is NavigationPage n ? n.CurrentPage
                    : shown is MasterDetailPage md ? (md.IsPresented ? md.Master : md.Detail)
                    : shown is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail)
                    : (shown as TabbedPage)?.CurrentPage;
                if (inner == null)
                    break;
                shown = inner;
            }
            text.AppendLine($"=== {chain.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t)) ?? shown.GetType().Name} ===");
            Walk(shown, text, "  ");
            foreach (var item in chain.SelectMany(p => p.ToolbarItems).Where(t => !string.IsNullOrEmpty(t.Text)))
                Add(text, $"  [{item.Text}] (toolbar)", item.Text, () => ((IMenuItemController)item).Activate());
            var drawer = chain.FirstOrDefault(p => p is MasterDetailPage || p is FlyoutPage);
            if (drawer is MasterDetailPage m)
                Add(text, "  [Menu] (toolbar)", "Menu", () => m.IsPresented = !m.IsPresented);
            else if (drawer is FlyoutPage fp)
                Add(text, "  [Menu] (toolbar)", "Menu", () => fp.IsPresented = !fp.IsPresented);
            if (_alert != null || _sheet != null)
            {
                // A dialog is modal: only its buttons take touches.
                _targets.Clear();
                _fields.Clear();
            }
            if (_alert != null)
            {
                text.AppendLine($"!!! {_alert.Title}: {_alert.Message}");
                if (_alert.Accept != null)
                    Add(text, $"  ({_alert.Accept})", _alert.Accept, () => Answer(true, null));
                Add(text, $"  ({_alert.Cancel})", _alert.Cancel, () => Answer(false, null));
            }
            if (_sheet != null)
            {
                text.AppendLine($"!!! {_sheet.Title}");
                foreach (var button in new[] { _sheet.Destruction }.Concat(_sheet.Buttons ?? Enumerable.Empty<string>()).Append(_sheet.Cancel).Where(b => b != null))
                    Add(text, $"  ({button})", button, () => Answer(false, button));
            }
            return text.ToString();
        }

        private bool Answer(bool accept, string button)
        {
            if (_alert != null)
            {
                var alert = _alert;
                _alert = null;
                alert.SetResult(accept);
                return true;
            }
            if (_sheet != null)
            {
                var sheet = _sheet;
                _sheet = null;
                sheet.SetResult(button ?? sheet.Cancel);
                return true;
            }
            return false;
        }

        private void Walk(Element element, StringBuilder text, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Entry entry:
                    var name = !string.IsNullOrEmpty(entry.Placeholder) ? entry.Placeholder : entry.AutomationId ?? "";
                    text.AppendLine($"{indent}{name}: [{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]");
                    _fields.Add((name, entry));
                    if (!string.IsNullOrEmpty(entry.AutomationId) && entry.AutomationId != name)
                        _fields.Add((entry.AutomationId, entry));
                    return;
                case Button button:
                    Add(text, $"{indent}({button.Text})", button.Text, () => ((IButtonController)button).SendClicked());
                    return;
                case Label label:
                    var value = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrWhiteSpace(value))
                        Add(text, indent + value, value, Tapper(label));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        _busy = true;
                        text.AppendLine($"{indent}(busy)");
                    }
                    return;
                case ListView list:
                    var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var g = 0; g < (list.IsGroupingEnabled ? items.Count : 1); g++)
                    {
                        var group = list.IsGroupingEnabled ? items.GetGroup(g) : items;
                        if (list.IsGroupingEnabled)
                            text.AppendLine($"{indent}# {Row(items[g])}");
                        for (var i = 0; i < group.Count; i++)
                        {
                            var cell = group[i];
                            int gi = g, ii = i;
                            var row = Row(cell);
                            Add(text, $"{indent}- {row}", row, () => list.NotifyRowTapped(gi, ii, cell));
                        }
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, text, indent);
        }

        /// <summary>A row's texts, joined.</summary>
        private static string Row(Cell cell)
        {
            var texts = new List<string>();
            if (cell is TextCell textCell)
                texts.AddRange(new[] { textCell.Text, textCell.Detail });
            else if (cell is ViewCell viewCell && viewCell.View != null)
                Texts(viewCell.View, texts);
            return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        private static void Texts(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label)
                texts.Add(label.Text ?? label.FormattedText?.ToString());
            else if (element is Button button)
                texts.Add(button.Text);
            foreach (var child in ((IElementController)element).LogicalChildren)
                Texts(child, texts);
        }

        /// <summary>A tap on a label reaches the nearest tap gesture on it or its parents.</summary>
        private static Action Tapper(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                    return () => tap.SendTapped(view);
            return null;
        }

        private void Add(StringBuilder text, string line, string target, Action touch)
        {
            text.AppendLine(line);
            if (touch != null && !string.IsNullOrWhiteSpace(target))
                _targets.Add((target.Trim(), touch));
        }

        /// <summary>The first target with exactly this text (any case), else the first containing it.</summary>
        private Action Find(string wanted) =>
            _targets.FirstOrDefault(t => t.Text.Equals(wanted, StringComparison.OrdinalIgnoreCase)).Touch
                ?? _targets.FirstOrDefault(t => t.Text.Contains(wanted, StringComparison.OrdinalIgnoreCase)).Touch;

        /// <summary>
        /// Android's main thread: runs posted work in order and counts the async void work (commands,
        /// handlers) started on it, so the screen is printed once that work has finished.
        /// </summary>
        private sealed class MainLooper : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            private int _operations;
            private int _queued;

            public MainLooper()
            {
                new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    foreach (var work in _queue.GetConsumingEnumerable())
                    {
                        work();
                        Interlocked.Decrement(ref _queued);
                    }
                }) { IsBackground = true, Name = "main" }.Start();
            }

            public bool Busy => Volatile.Read(ref _operations) > 0 || Volatile.Read(ref _queued) > 0;

            public override void OperationStarted() => Interlocked.Increment(ref _operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref _queued);
                _queue.Add(() => d(state));
            }

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>Runs the work on the main thread and waits for it; a main thread blocked for a minute is not responding.</summary>
            public T Run<T>(Func<T> work)
            {
                if (Current == this)
                    return work();
                var result = default(T);
                Exception error = null;
                using var done = new ManualResetEventSlim();
                Post(_ =>
                {
                    try { result = work(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                if (!done.Wait(TimeSpan.FromMinutes(1)))
                    throw new TimeoutException("The app is not responding.");
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
                return result;
            }
        }

        private static IEnumerable<Page> Pages(Page page)
        {
            yield return page;
            var children = page is NavigationPage n ? n.Navigation.NavigationStack
                : page is MasterDetailPage md ? new[] { md.Master, md.Detail }
                : page is FlyoutPage f ? new[] { f.Flyout, f.Detail }
                : page is MultiPage<Page> multi ? multi.Children
                : (IEnumerable<Page>)Array.Empty<Page>();
            foreach (var child in children.Where(c => c != null))
                foreach (var p in Pages(child))
                    yield return p;
        }
    }
}
