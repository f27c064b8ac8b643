/*
 * Extends the platform date picker with four bindable properties: text color, border flag, font
 * family and font size, each created with two-way binding as its default mode. Each property's
 * wrapper setter compares the incoming value with the stored one and returns early if they match.
 * Otherwise it stores the value through SetValue and then raises a property-changed notification
 * under the property's own name. The class only holds these values and does not draw them itself.
 */
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls
{
    public class FExtendedDatePicker : DatePicker
    {
        /// <summary>
        /// Defaults to Color.Default; with TwoWay, a binding also writes picker-side changes back
        /// to its source.
        /// </summary>
        public static readonly BindableProperty TextColorProperty
            = BindableProperty.Create(
                "TextColor",
                typeof(Color),
                typeof(FExtendedDatePicker),
                Color.Default,
                BindingMode.TwoWay);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                // Equals compares the two colors by value, so assigning the current color skips
                // both the store and the notification.
                if (Equals(TextColor, value))
                {
                    return;
                }

                SetValue(TextColorProperty, value);
                // With no argument, the caller's member name, here "TextColor", is passed via
                // CallerMemberName.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true, so the border flag stays on until HasBorder is set to false.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty
            = BindableProperty.Create(
                "HasBorder",
                typeof(bool),
                typeof(FExtendedDatePicker),
                true,
                BindingMode.TwoWay);

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set
            {
                if (HasBorder == value)
                {
                    return;
                }

                SetValue(HasBorderProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty FontFamilyProperty
            = BindableProperty.Create(
                "FontFamily",
                typeof(string),
                typeof(FExtendedLabel),
                default(string),
                BindingMode.TwoWay);

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set
            {
                // Ordinal comparison is case-sensitive, so "Arial" and "arial" differ, while null
                // matches null.
                if (string.Equals(FontFamily, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(FontFamilyProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty FontSizeProperty
            = BindableProperty.Create(
                "FontSize",
                typeof(double),
                typeof(FExtendedDatePicker),
                0.0d,
                BindingMode.TwoWay);

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set
            {
                // Exact double equality: NaN never equals itself, so assigning NaN always stores
                // and notifies again.
                if (FontSize == value)
                {
                    return;
                }

                SetValue(FontSizeProperty, value);
                OnPropertyChanged();
            }
        }

    }
}
