// Stands for Android on this machine: the launcher starts SplashActivity through the Mono.Android
// stand-in, the screen is printed as text (title, visible labels, images by source name, entries,
// search bars, pickers, sliders, buttons, list rows, maps, toolbar items, alerts, notifications) and
// typed lines stand for touch: type <field> <text> (types into an entry or search bar and focuses it,
// chooses a picker's item, sets a slider), enter (the keyboard's search key of the focused search
// bar), tap <text> (tap <lat>,<lon> taps the map there), hold <text> (long-press: a row's menu),
// back, screen, quit. A line that touches anything else first takes the focus from the field.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Obmevan.SmartSuite.Android;
using Plugin.Toasts;
using Toasts.Forms.Plugin.Droid;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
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
        private readonly List<(string Name, VisualElement Field)> _fields = new List<(string, VisualElement)>();
        private readonly List<(string Text, Cell Cell)> _rows = new List<(string, Cell)>();
        private readonly Dictionary<string, int> _unnamed = new Dictionary<string, int>();
        private VisualElement _focused;
        private Cell _held;
        private Map _map;
        private int _notified;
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
            var held = _held;
            if (verb != "screen")
                _held = null;
            if (!new[] { "screen", "enter", "type", "quit" }.Contains(verb))
                Focus(null);
            switch (verb)
            {
                case "quit":
                    return false;
                case "screen":
                    break;
                case "back":
                    if (!Answer(false, null) && held == null)
                        Instrumentation.ResumedActivity?.OnBackPressed();
                    break;
                case "tap":
                    var touch = Find(_targets, rest) ?? MapTap(rest);
                    if (touch == null)
                        _out.WriteLine($"? nothing to tap named '{rest}'");
                    else
                        touch();
                    break;
                case "hold":
                    _held = Find(_rows, rest);
                    if (_held?.ContextActions.Count == 0)
                        _held = null;
                    if (_held == null)
                        _out.WriteLine($"? no row with a menu named '{rest}'");
                    break;
                case "enter":
                    if (_focused is SearchBar bar)
                        ((ISearchBarController)bar).OnSearchButtonPressed();
                    else
                        _out.WriteLine("? no search bar has the focus");
                    break;
                case "type":
                    var field = _fields.Where(f => rest.StartsWith(f.Name + " ", StringComparison.OrdinalIgnoreCase) || rest.Equals(f.Name, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(f => f.Name.Length).FirstOrDefault();
                    Focus(field.Field as InputView);
                    var value = field.Field == null ? null : rest.Substring(field.Name.Length).Trim();
                    if (field.Field is InputView input)
                        input.Text = value;
                    else if (field.Field is Picker picker && picker.Items.FirstOrDefault(i => i.Equals(value, StringComparison.OrdinalIgnoreCase)) is string item)
                        picker.SelectedIndex = picker.Items.IndexOf(item);
                    else if (field.Field is Slider slider && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    {
                        ((ISliderController)slider).SendDragStarted();
                        slider.Value = number;
                        ((ISliderController)slider).SendDragCompleted();
                    }
                    else
                        _out.WriteLine($"? no field for '{rest}'");
                    break;
                default:
                    _out.WriteLine("? commands: type <field> <text>, enter, tap <text>, hold <text>, back, screen, quit");
                    break;
            }
            return true;
        }

        /// <summary>Moves the focus to the field (none: null), as a finger does; the field left gets Unfocused.</summary>
        private void Focus(VisualElement field)
        {
            if (_focused == field)
                return;
            var left = _focused;
            _focused = field;
            left?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            field?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>A tap on the map shown at "latitude,longitude".</summary>
        private Action MapTap(string at)
        {
            var parts = at.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (_map == null || parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return null;
            var map = _map;
            return () => map.SendMapClicked(new Position(latitude, longitude));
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
            _notified = Notifications.Count;
            return true;
        }

        /// <summary>The current screen as text; collects what can be tapped and typed into.</summary>
        private string Render()
        {
            _targets.Clear();
            _fields.Clear();
            _rows.Clear();
            _unnamed.Clear();
            _map = null;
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
            // A row's long-press menu takes the toolbar's place, as Android's contextual action bar does.
            foreach (var item in _held?.ContextActions ?? Enumerable.Empty<Xamarin.Forms.MenuItem>())
                Add(text, $"  [{item.Text}] (menu)", item.Text, () => ((IMenuItemController)item).Activate());
            foreach (var item in _held != null ? Enumerable.Empty<ToolbarItem>() : chain.SelectMany(p => p.ToolbarItems))
            {
                // An item with only an icon goes by the icon's name.
                var name = !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File;
                if (!string.IsNullOrEmpty(name))
                    Add(text, $"  [{name}] (toolbar{(item.IsEnabled ? "" : ", disabled")})", name, item.IsEnabled ? () => ((IMenuItemController)item).Activate() : (Action)null);
            }
            var drawer = _held != null ? null : chain.FirstOrDefault(p => p is MasterDetailPage || p is FlyoutPage);
            if (drawer is MasterDetailPage m)
                Add(text, "  [Menu] (toolbar)", "Menu", () => m.IsPresented = !m.IsPresented);
            else if (drawer is FlyoutPage fp)
                Add(text, "  [Menu] (toolbar)", "Menu", () => fp.IsPresented = !fp.IsPresented);
            foreach (var note in Notifications.Skip(_notified))
                text.AppendLine($"*** {note.Title}: {note.Description}");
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
                case SearchBar search:
                    Field(text, indent, Name(search.Placeholder, "search"), search, $"[{search.Text}]");
                    return;
                case Picker picker:
                    Field(text, indent, Name(picker.Title, "picker"), picker,
                        $"[{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}] ({string.Join(" | ", picker.Items)})");
                    return;
                case Slider slider:
                    Field(text, indent, Name(null, "slider"), slider, FormattableString.Invariant($"[{slider.Value:0.#}] ({slider.Minimum}..{slider.Maximum})"));
                    return;
                case Image image:
                    if (image.Source is FileImageSource file && !string.IsNullOrEmpty(file.File))
                        Add(text, $"{indent}[{file.File}]", file.File, Tapper(image));
                    return;
                case Map map:
                    _map = map;
                    var centre = map.VisibleRegion?.Center;
                    text.AppendLine(FormattableString.Invariant($"{indent}(map{(centre is Position c ? $" at {c.Latitude:0.#####},{c.Longitude:0.#####}" : "")})"));
                    foreach (var pin in map.Pins)
                        text.AppendLine(FormattableString.Invariant($"{indent}  pin {pin.Position.Latitude:0.#####},{pin.Position.Longitude:0.#####}: {pin.Label} | {pin.Address}"));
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
                            _rows.Add((row, cell));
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
            else if (element is Image image && image.Source is FileImageSource file)
                texts.Add($"[{file.File}]");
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

        /// <summary>A field without a placeholder or title goes by its kind, numbered from the second on the screen ("picker", "picker 2").</summary>
        private string Name(string given, string kind)
        {
            if (!string.IsNullOrEmpty(given))
                return given;
            _unnamed[kind] = _unnamed.TryGetValue(kind, out var count) ? count + 1 : 1;
            return _unnamed[kind] == 1 ? kind : $"{kind} {_unnamed[kind]}";
        }

        /// <summary>Prints a field with what it shows; it takes typing only while it and its parents are enabled.</summary>
        private void Field(StringBuilder text, string indent, string name, VisualElement field, string shown)
        {
            var enabled = true;
            for (Element e = field; e != null; e = e.Parent)
                enabled &= !(e is VisualElement visual) || visual.IsEnabled;
            text.AppendLine($"{indent}{name}: {shown}{(enabled ? "" : " (disabled)")}");
            if (enabled)
                _fields.Add((name, field));
        }

        /// <summary>The local notifications the app has sent, oldest first.</summary>
        private static IReadOnlyList<INotificationOptions> Notifications =>
            (DependencyService.Get<IToastNotificator>() as ToastNotification)?.Shown ?? (IReadOnlyList<INotificationOptions>)Array.Empty<INotificationOptions>();

        /// <summary>The first with exactly this text (any case), else the first containing it.</summary>
        private static T Find<T>(List<(string Text, T Item)> list, string wanted) where T : class =>
            list.FirstOrDefault(t => t.Text.Equals(wanted, StringComparison.OrdinalIgnoreCase)).Item
                ?? list.FirstOrDefault(t => t.Text.Contains(wanted, StringComparison.OrdinalIgnoreCase)).Item;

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
                // Android reports an app as not responding after about five seconds of blocked
                // input; this waits a full minute and then throws a TimeoutException to the caller
                // instead of showing a dialog.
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
