using System;
using System.Collections;
using System.Globalization;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Converters
{
    /// <summary>
    /// One-way converter base; ConvertBack is not supported.
    /// </summary>
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>The App.xaml resource under key (a colour or style), or fallback outside the app.</summary>
        protected static T Resource<T>(string key, T fallback) =>
            Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T typed ? typed : fallback;

        protected static bool IsTrue(object value) => value is bool b && b;

        protected static FileImageSource Image(string file) => (FileImageSource)ImageSource.FromFile(file);
    }

    /// <summary>Text or collection with content.</summary>
    public class IsNotEmptyConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is string s ? s.Length > 0 : value is ICollection c ? c.Count > 0 : value != null;
    }

    /// <summary>Icon backdrop: sky blue when selected.</summary>
    public class BackgroundIconColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            IsTrue(value) ? Resource("DarkSkyBlue", Color.SkyBlue) : Color.Transparent;
    }

    /// <summary>Icon tint: beige when selected, grey otherwise.</summary>
    public class IconColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            IsTrue(value) ? Resource("Beige", Color.Beige) : Resource("PinkishGreyTwo", Color.Gray);
    }

    /// <summary>Home tile background: highlighted when its tile is selected.</summary>
    public class BackgroundColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            IsTrue(value) ? Resource("DarkSkyBlue", Color.SkyBlue) : Resource("DarkTwo", Color.DarkGray);
    }

    /// <summary>Dims a picker the user may not change.</summary>
    public class BoolToOpacityPickerCobraConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsTrue(value) ? 1.0 : 0.4;
    }

    /// <summary>Footer centre button text for the lock state.</summary>
    public class BooleanStringsSwapFooterCobraConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsTrue(value) ? "UNLOCK" : "LOCK";
    }

    /// <summary>Footer centre button colour for the lock state.</summary>
    public class BooleanToBackgroundColorFooterCobraConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            IsTrue(value) ? Resource("CherryRed", Color.DarkRed) : Resource("DarkSkyBlue", Color.SkyBlue);
    }

    /// <summary>Footer centre button icon for the lock state.</summary>
    public class BooleanToImageSourceImageFooterCobraConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Image(IsTrue(value) ? "unlockicon" : "lockicon");
    }

    /// <summary>Checked or unchecked box image.</summary>
    public class BooleanToCheckboxImageConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Image(IsTrue(value) ? "checkbox_checked" : "checkbox_unchecked");
    }

    /// <summary>Checked or unchecked box image.</summary>
    public class CheckBoxImageConverter : BooleanToCheckboxImageConverter
    {
    }

    /// <summary>Radio button image style: selected or not.</summary>
    public class BooleanToRadioButtonStyleConverter : OneWayConverter
    {
        private static readonly Style Selected = RadioStyle("radiobuttonselected");
        private static readonly Style NotSelected = RadioStyle("radiobutton");

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsTrue(value) ? Selected : NotSelected;

        private static Style RadioStyle(string image) => new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = Xamarin.Forms.Image.SourceProperty, Value = ImageSource.FromFile(image) },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 20.0 },
                new Setter { Property = VisualElement.WidthRequestProperty, Value = 20.0 },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        };
    }

    /// <summary>Smart V filter step label: the selected style for the current step.</summary>
    public class BooleanToStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Resource<Style>(IsTrue(value) ? "SmartVDescriptionLabelSelectedStyle" : "SmartVSelectDocDecriptionLabelStyle", null);
    }

    /// <summary>Risk assessment report toolbar icon, greyed when no report may be had.</summary>
    public class BooleanToToolbarCobraImageRAConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Image(IsTrue(value) ? "reporticon" : "reporticon_disabled");
    }

    /// <summary>"n sub-folders, m chemicals" under a folder's name.</summary>
    public class FolderDetailsToLabelFormattedTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is FolderModel folder))
                return null;
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = $"{folder.SubFoldersCount} ", FontAttributes = FontAttributes.Bold });
            text.Spans.Add(new Span { Text = "folders, " });
            text.Spans.Add(new Span { Text = $"{folder.MaterialsCount} ", FontAttributes = FontAttributes.Bold });
            text.Spans.Add(new Span { Text = "chemicals" });
            return text;
        }
    }

    /// <summary>"HR n", empty without a rating.</summary>
    public class HazardRatingToLabelTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null ? string.Empty : $"HR {value}";
    }

    /// <summary>Hazard rating badge "hazardN"; none without a rating.</summary>
    public class HazardStringToImageSourceConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value?.ToString()) ? null : Image($"hazard{value}");
    }

    /// <summary>Risk rating badge "riskN"; none without a rating.</summary>
    public class RiskStringToImageSourceConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value?.ToString()) ? null : Image($"risk{value}");
    }

    /// <summary>Colour of the "Smart" word of a mode's menu row.</summary>
    public class MasterPageModeMenuItemColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value is Mode mode ? mode : Mode.Default)
            {
                case Mode.Smart_Sds: return Resource("SdsPrimaryColor", Color.Orange);
                case Mode.Smart_V: return Resource("DarkSkyBlue", Color.SkyBlue);
                case Mode.Smart_Mini: return Resource("AmberPrimaryColor", Color.Orange);
                case Mode.Smart_Cobra: return Resource("CherryRed", Color.DarkRed);
                case Mode.Smart_Er: return Resource("ErenPrimaryColor", Color.Green);
                default: return Resource("Beige", Color.Beige);
            }
        }
    }

    /// <summary>"CAS: number", or N/A.</summary>
    public class MaterialCasToLabelTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            "CAS: " + (string.IsNullOrWhiteSpace(value as string) ? "N/A" : value);
    }

    /// <summary>Last sync date, "Never" for DateTime.MinValue.</summary>
    public class MinValueDateTimeToTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime date && date != DateTime.MinValue ? date.ToString("g", culture) : "Never";
    }

    /// <summary>The text, or N/A when empty.</summary>
    public class NullToNaConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value?.ToString()) ? "N/A" : value;
    }

    /// <summary>The task name, or the "not defined" text.</summary>
    public class NullToTextForTaskCobraConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? SmartSuiteRes.NotDefinedTaskName : value;
    }

    /// <summary>The text, or "Undefined" when empty.</summary>
    public class NullToUndefinedConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value?.ToString()) ? "Undefined" : value;
    }

    /// <summary>Visible when there is a value.</summary>
    public class ObjectToVisibilityConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
    }

    /// <summary>Toolbar icon: close while the search bar shows, magnifier otherwise.</summary>
    public class SearchBarImageConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Image(IsTrue(value) ? "clear_icon" : "searchmagnifier");
    }

    /// <summary>Row background: highlighted when selected.</summary>
    public class SelectableCellBoolToColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            IsTrue(value) ? Resource("DarkSkyBlueTwo", Color.SteelBlue) : Color.Transparent;
    }

    /// <summary>Smart V filter header image of the step (country, language, vendor).</summary>
    public class StepToSmartVImageHeaderConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Image($"smartv_step{value}");
    }

    /// <summary>Task name colour: dimmed when no task is set.</summary>
    public class StringToColorForTaskNameConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? Resource("WarmGrey", Color.Gray) : Resource("Beige", Color.Beige);
    }

    /// <summary>Visible when the text is not empty.</summary>
    public class StringToMessageVisibilityConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
    }
}
