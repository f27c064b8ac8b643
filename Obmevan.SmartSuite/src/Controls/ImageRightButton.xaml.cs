/*
 * Provides a reusable content view that exposes a label style, an image, a command, a text and a
 * right-icon flag as bindable properties, so pages can set them from XAML or code. Each property
 * pairs a static BindableProperty with a CLR wrapper. The wrapper's setter returns early when the
 * value is equal, otherwise stores it through SetValue and raises a change notification under the
 * wrapper's own name.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls
{
    public partial class ImageRightButton : ContentView
    {
        /// <summary>
        /// Defaults to null, so the label style stays unset until a caller assigns one.
        /// </summary>
        public static readonly BindableProperty LabelStyleProperty =
            BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(ImageRightButton), null);


        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set
            {
                // Bindings and XAML call SetValue on the BindableProperty directly, so this early
                // return only filters assignments made through the wrapper in code.
                if (Equals(LabelStyle, value)) return;

                SetValue(LabelStyleProperty, value);
                OnPropertyChanged();
            }
        }
        
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageRightButton), null);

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
                
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageRightButton), default(ICommand));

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

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageRightButton), default(string));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // The comparison is ordinal, so "Ok" and "OK" count as different values, while
                // null assigned over null returns early.
                if (string.Equals(Text, value, StringComparison.Ordinal)) return;
                SetValue(TextProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty IsRightIconVisibilityProperty =
            BindableProperty.Create(nameof(IsRightIconVisibility), typeof(bool), typeof(ImageRightButton), false);
        public bool IsRightIconVisibility
        {
            get => (bool)GetValue(IsRightIconVisibilityProperty);
            set
            {
                if (IsRightIconVisibility == value) return;

                SetValue(IsRightIconVisibilityProperty, value);
                OnPropertyChanged();
            }
        }

        public ImageRightButton()
        {
            // Builds the visual tree from the paired XAML, and named child elements exist only
            // after this call.
            InitializeComponent();
        }
    }
}
