// Stands for IR.XF.Standard.Framework's behaviours and effects used from XAML.
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace IR.XF.Standard.Framework.Behaviors
{
    /// <summary>Hides the navigation bar of the page it is attached to.</summary>
    public class HideNavigationBehavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);
            NavigationPage.SetHasNavigationBar(bindable, false);
        }
    }

    /// <summary>Base of the command behaviours: Command is bound in the attached view's context.</summary>
    public abstract class CommandBehavior<T> : Behavior<T> where T : BindableObject
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CommandBehavior<T>));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        protected void Run(object parameter)
        {
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }

        private void OnBindingContextChanged(object sender, System.EventArgs e) => BindingContext = AssociatedObject.BindingContext;
    }

    /// <summary>Runs Command with the new text on each text change.</summary>
    public class EntryTextChangedToCommandBehavior : CommandBehavior<Entry>
    {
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

        private void OnTextChanged(object sender, TextChangedEventArgs e) => Run(e.NewTextValue);
    }

    /// <summary>Runs Command when the last item of the list appears (Converter turns the event args into the item).</summary>
    public class ListViewPagingBehavior : CommandBehavior<ListView>
    {
        public static readonly BindableProperty ConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(ListViewPagingBehavior));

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
            var item = Converter != null ? Converter.Convert(e, typeof(object), null, null) : e.Item;
            if (AssociatedObject.ItemsSource is IList items && items.Count > 0 && Equals(items[items.Count - 1], item))
                Run(item);
        }
    }
}

namespace IR.XF.Standard.Framework.Effects
{
    /// <summary>Underlines a label's text; a platform project supplies the "IR.UnderlineEffect" effect.</summary>
    public class UnderlineEffect : RoutingEffect
    {
        public UnderlineEffect() : base("IR.UnderlineEffect")
        {
        }
    }
}
