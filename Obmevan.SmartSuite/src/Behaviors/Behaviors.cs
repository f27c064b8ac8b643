/*
 * Xamarin.Forms behaviours that subscribe to an event of the attached view in OnAttachedTo and
 * unsubscribe in OnDetachingFrom. Those with bindable properties derive from BindableBehavior, so
 * their bindings resolve against the view's BindingContext and follow it as it changes.
 * TextEntryValidationBehavior sets FExtendedEntry.IsTextValid. FocusChangedValidationBehavior
 * reads that flag to colour the entry's border when the entry loses focus or unobtrusive
 * validation is switched on.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Obmevan.SmartSuite.Controls;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Behaviors
{
    /// <summary>
    /// Base of the behaviours with bindable properties: they bind in the attached view's context.
    /// </summary>
    public abstract class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        /// <summary>
        /// The view being watched. It is null once detached, so handlers that read it must be
        /// unsubscribed first.
        /// </summary>
        protected T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            // The view's context is copied here, so bindings such as LoginSsoCommand or Command
            // resolve against the page's view model.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            // Unsubscribed before AssociatedObject is cleared, because OnBindingContextChanged
            // dereferences it.
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Picks up a context set after attachment, for example a view model assigned to the page
        /// later.
        /// </summary>
        private void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = AssociatedObject.BindingContext;
    }

    /// <summary>
    /// Cuts the text to MaxLength and marks an FExtendedEntry valid while its length is within
    /// MinLength..MaxLength.
    /// </summary>
    public class TextEntryValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// int.MaxValue means no cut unless a limit is set.
        /// </summary>
        public int MaxLength { get; set; } = int.MaxValue;

        /// <summary>
        /// Defaults to 0, so empty text counts as valid unless a minimum is set.
        /// </summary>
        public int MinLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = e.NewTextValue ?? string.Empty;
            // With MaxLength 5, "abcdefg" is cut to "abcde" and the handler returns. Setting Text
            // raises TextChanged again, and that second pass sets the validity for the cut text.
            if (text.Length > MaxLength)
            {
                entry.Text = text.Substring(0, MaxLength);
                return;
            }
            // Only FExtendedEntry carries a validity flag. A plain Entry only gets the cut.
            if (entry is FExtendedEntry extendedEntry)
                extendedEntry.IsTextValid = text.Length >= MinLength && text.Length <= MaxLength;
        }
    }

    /// <summary>
    /// Runs LoginSsoCommand with the entry's text when the user leaves the entry.
    /// </summary>
    public class EntrySsoValidationBehavior : BindableBehavior<Entry>
    {
        public static readonly BindableProperty LoginSsoCommandProperty = BindableProperty.Create(nameof(LoginSsoCommand), typeof(ICommand), typeof(EntrySsoValidationBehavior));

        public ICommand LoginSsoCommand
        {
            get => (ICommand)GetValue(LoginSsoCommandProperty);
            set => SetValue(LoginSsoCommandProperty, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Unfocused += OnUnfocused;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Unfocused -= OnUnfocused;
            base.OnDetachingFrom(bindable);
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            var text = ((Entry)sender).Text;
            // Blank text is skipped. The entry's text is the command parameter and must pass
            // CanExecute. A null command does nothing.
            if (!string.IsNullOrWhiteSpace(text) && LoginSsoCommand?.CanExecute(text) == true)
                LoginSsoCommand.Execute(text);
        }
    }

    /// <summary>
    /// Runs Command when the list's last item appears (to load the next page); Converter, when
    /// set, turns the item into the command parameter.
    /// </summary>
    public class ListViewPagningBehavior : BindableBehavior<ListView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ListViewPagningBehavior));

        public static readonly BindableProperty ConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(ListViewPagningBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter Converter
        {
            get => (IValueConverter)GetValue(ConverterProperty);
            set => SetValue(ConverterProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(bindable);
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Only the last item of an IList source triggers. For 20 items, only the item at index
            // 19 passes. A source that is not an IList disables paging.
            if (!(AssociatedObject.ItemsSource is IList items) || items.Count == 0 || !Equals(items[items.Count - 1], e.Item))
                return;
            // The converter receives object as the target type, a null parameter and the current
            // culture.
            var parameter = Converter != null ? Converter.Convert(e.Item, typeof(object), null, CultureInfo.CurrentCulture) : e.Item;
            // The command's CanExecute decides whether a load starts. A null command does nothing.
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>
    /// Keeps a label's text in upper case.
    /// </summary>
    public class LabelTextUpperCaseBehavior : Behavior<Label>
    {
        protected override void OnAttachedTo(Label bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += OnPropertyChanged;
            // Applied once at attach, since Text may already be set.
            ToUpper(bindable);
        }

        protected override void OnDetachingFrom(Label bindable)
        {
            bindable.PropertyChanged -= OnPropertyChanged;
            base.OnDetachingFrom(bindable);
        }

        private static void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Text are handled.
            if (e.PropertyName == Label.TextProperty.PropertyName)
                ToUpper((Label)sender);
        }

        private static void ToUpper(Label label)
        {
            var upper = label.Text?.ToUpperInvariant();
            // Setting Text raises PropertyChanged again. On that pass the text already equals its
            // upper case, so this check ends the loop. Null text stays null.
            if (upper != label.Text)
                label.Text = upper;
        }
    }

    /// <summary>
    /// Shrinks the font of a label (or of a layout's labels) so each line of text fits the
    /// view's width, or the parent's width when ToParent is set.
    /// </summary>
    public class FitLabelFontSizeToViewBehavior : Behavior<View>
    {
        /// <summary>Average glyph width as a share of the font size.</summary>
        private const double GlyphWidthFactor = 0.6;

        /// <summary>
        /// When true and the parent is a VisualElement, the parent's width is used. Otherwise the
        /// view's own width is used.
        /// </summary>
        public bool ToParent { get; set; }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SizeChanged += OnSizeChanged;
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.SizeChanged -= OnSizeChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            var view = (View)sender;
            var width = ToParent && view.Parent is VisualElement parent ? parent.Width : view.Width;
            // Width is not positive before layout, so there is nothing to fit yet.
            if (width <= 0)
                return;
            // Covers the label itself or the direct Label children of a Layout<View>. Nested
            // labels and other views are not reached.
            var labels = view is Label label ? new[] { label } : (view as Layout<View>)?.Children.OfType<Label>().ToArray() ?? new Label[0];
            foreach (var l in labels.Where(l => !string.IsNullOrEmpty(l.Text)))
            {
                // Width 300 and 50 characters give 300 / (50 × 0.6) = 10. A font of 14 shrinks to
                // 10, and a font of 8 is kept. The size only decreases and never grows back when
                // the width increases.
                var fitting = width / (l.Text.Length * GlyphWidthFactor);
                if (fitting < l.FontSize)
                    l.FontSize = fitting;
            }
        }
    }
}

namespace Obmevan.SmartSuite.Behaviors.Validation
{
    /// <summary>
    /// On leaving an FExtendedEntry (or when unobtrusive validation switches on) colours its
    /// border red if validation is on and the text is invalid, else clears it. Other views have
    /// no validation state and are left as they are.
    /// </summary>
    public class FocusChangedValidationBehavior : Behavior<VisualElement>
    {
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Unfocused += OnUnfocused;
            // Only FExtendedEntry raises the event for validation being switched on.
            if (bindable is FExtendedEntry entry)
                entry.OnUnobstrusiveValidationEnabled += OnValidationEnabled;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.Unfocused -= OnUnfocused;
            if (bindable is FExtendedEntry entry)
                entry.OnUnobstrusiveValidationEnabled -= OnValidationEnabled;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// For other views the cast yields null, and Validate then does nothing.
        /// </summary>
        private static void OnUnfocused(object sender, FocusEventArgs e) => Validate(sender as FExtendedEntry);

        private static void OnValidationEnabled(object sender, EventArgs e) => Validate(sender as FExtendedEntry);

        private static void Validate(FExtendedEntry entry)
        {
            // Red only while validation is enabled and the text is invalid. Otherwise the border
            // is set to transparent, which clears an earlier red.
            if (entry != null)
                entry.BorderColor = entry.IsUnobstrusiveValidationEnabled && !entry.IsTextValid ? Color.Red : Color.Transparent;
        }
    }
}
