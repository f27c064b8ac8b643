// Stands for IR.XF.Standard.Framework's value converters used from XAML.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace IR.XF.Standard.Framework.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>TrueImage for true, FalseImage otherwise.</summary>
    public class BooleanToImageSourceConverter : IValueConverter
    {
        public string TrueImage { get; set; }

        public string FalseImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            ImageSource.FromFile(value is bool b && b ? TrueImage : FalseImage);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The item of an ItemVisibilityEventArgs.</summary>
    public class ItemVisibilityEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as ItemVisibilityEventArgs)?.Item;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
