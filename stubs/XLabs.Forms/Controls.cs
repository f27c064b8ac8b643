// Stands for XLabs.Forms' ExtendedEntry, ExtendedLabel and ThumbnailOptions (the members the app sets).
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(ExtendedEntry), true);

        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color),
            typeof(ExtendedEntry), Color.Default, propertyChanged: (b, o, n) => ((Entry)b).PlaceholderColor = (Color)n);

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        /// <summary>Also sets Entry.PlaceholderColor.</summary>
        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }
    }

    /// <summary>
    /// Empty in this stub, so properties that XLabs' ExtendedLabel adds, such as IsUnderline and
    /// IsStrikeThrough, do not exist here.
    /// </summary>
    public class ExtendedLabel : Label
    {
    }

    /// <summary>Look of image thumbnails: label colour and size, image size, inverted text colour.</summary>
    public class ThumbnailOptions : BindableObject
    {
        public static readonly BindableProperty LabelColorProperty = BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(ThumbnailOptions), Color.Default);
        public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create(nameof(LabelFontSize), typeof(double), typeof(ThumbnailOptions), 14.0);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ThumbnailOptions), Color.Default);
        public static readonly BindableProperty ImageSizeProperty = BindableProperty.Create(nameof(ImageSize), typeof(double), typeof(ThumbnailOptions), 50.0);
        public static readonly BindableProperty InvertedTextColorProperty = BindableProperty.Create(nameof(InvertedTextColor), typeof(Color), typeof(ThumbnailOptions), Color.Default);

        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double ImageSize { get => (double)GetValue(ImageSizeProperty); set => SetValue(ImageSizeProperty, value); }
        public Color InvertedTextColor { get => (Color)GetValue(InvertedTextColorProperty); set => SetValue(InvertedTextColorProperty, value); }
    }
}
