/*
 * A reusable content view whose layout is compiled from its XAML partial. It exposes a style, an
 * image, a command, a text and an automation id as bindable properties. Each wrapper property
 * reads through GetValue. Its setter skips unchanged values before calling SetValue and then
 * OnPropertyChanged, which takes the wrapper's member name.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageButton : ContentView
    {
        /// <summary>
        /// Every property is registered with ImageButton as its owner and a null default. An unset
        /// property therefore reads back as null until markup or code assigns it.
        /// </summary>
        public static readonly BindableProperty ButtonStyleProperty =
            BindableProperty.Create(nameof(ButtonStyle), typeof(Style), typeof(ImageButton), null);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageButton), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton), null);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageButton), null);

        public static readonly BindableProperty AutomationControlIdProperty =
            BindableProperty.Create(nameof(AutomationControlId), typeof(string), typeof(ImageButton), null);

        public Style ButtonStyle
        {
            get => (Style)GetValue(ButtonStyleProperty);
            set
            {
                // The static object.Equals treats two nulls as equal, so setting null on an unset
                // property returns early.
                if (Equals(ButtonStyle, value)) return;
                SetValue(ButtonStyleProperty, value);
                OnPropertyChanged();
            }
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set
            {
                if (Equals(Image, value)) return;
                SetValue(ImageSourceProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set
            {
                if (Equals(Command, value)) return;
                SetValue(CommandProperty, value);
                OnPropertyChanged();
            }
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Ordinal comparison is case-sensitive, so changing "ok" to "OK" still counts as a
                // change and is stored.
                if (string.Equals(Text, value, StringComparison.Ordinal)) return;
                SetValue(TextProperty, value);
                OnPropertyChanged();
            }
        }

        public string AutomationControlId
        {
            get => (string)GetValue(AutomationControlIdProperty);
            set
            {
                if (string.Equals(AutomationControlId, value, StringComparison.Ordinal)) return;
                SetValue(AutomationControlIdProperty, value);
                OnPropertyChanged();
            }
        }

        public ImageButton()
        {
            // This loads the view's compiled XAML, so it must run before the content exists.
            InitializeComponent();
        }
    }
} 
