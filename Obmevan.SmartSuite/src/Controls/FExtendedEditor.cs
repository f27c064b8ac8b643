/*
 * Extends the Forms multi-line editor with five bindable settings: font family, placeholder text,
 * placeholder colour, a maximum length and the return key style. Each setting pairs a static
 * BindableProperty that holds its default with a wrapper property. The wrapper's setter ignores a
 * value equal to the current one, stores a new one through SetValue and then raises a change
 * notification under the property's name. The class holds these values only and applies none of
 * them itself.
 */
using System;
using Xamarin.Forms;
using Obmevan.SmartSuite.Controls;

namespace Obmevan.SmartSuite.Controls
{
    public class FExtendedEditor : Editor
    {
        #region PROPERTY
        /// <summary>
        /// Font family defaults to the platform default font's family and placeholder colour to
        /// Color.Default, while PlaceHolder reads null until it is assigned.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create<FExtendedEditor, string>(p => p.FontFamily, Font.Default.FontFamily);
        public static readonly BindableProperty PlaceHolderTextColorProperty = BindableProperty.Create<FExtendedEditor, Color>(p => p.PlaceHolderTextColor, Color.Default);
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(FExtendedEditor), -1);
        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create<FExtendedEditor, string>(p => p.PlaceHolder, (string)null);
        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create("ReturnKeyType", typeof(ReturnKeyTypes), typeof(FExtendedEditor), ReturnKeyTypes.Done);
        #endregion

        #region GETSET
        public string FontFamily
        {
            get
            {
                return (string)this.GetValue(FontFamilyProperty);
            }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Arial" to "arial" counts as a
                // change and is stored and announced.
                if (string.Equals(this.FontFamily, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetValue(FontFamilyProperty, value);
                this.OnPropertyChanged("FontFamily");
            }
        }

        public string PlaceHolder
        {
            get
            {
                return (string)this.GetValue(PlaceHolderProperty);
            }
            set
            {
                if (string.Equals(this.PlaceHolder, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetValue(PlaceHolderProperty, value);
                this.OnPropertyChanged("PlaceHolder");
            }
        }

        public int MaxLength
        {
            get
            {
                return (int)GetValue(MaxLengthProperty);
            }
            set
            {
                // Returning early means that setting 10 twice raises only one notification.
                if (this.MaxLength == value)
                {
                    return;
                }
                this.SetValue(MaxLengthProperty, value);
                this.OnPropertyChanged("MaxLength");
            }
        }

        public Color PlaceHolderTextColor
        {
            get
            {
                return (Color)GetValue(PlaceHolderTextColorProperty);
            }
            set
            {
                // Both colours are boxed and compared with object.Equals, so a separately built
                // colour with the same components counts as unchanged.
                if (object.Equals((object)this.PlaceHolderTextColor, (object)value))
                {
                    return;
                }
                this.SetValue(PlaceHolderTextColorProperty, value);
                this.OnPropertyChanged("PlaceHolderTextColor");
            }
        }

        public ReturnKeyTypes ReturnKeyType
        {
            get
            {
                return (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            }
            set
            {
                if (this.ReturnKeyType == value)
                {
                    return;
                }
                this.SetValue(ReturnKeyTypeProperty, value);
                this.OnPropertyChanged("ReturnKeyType");
            }
        }
        #endregion

        #region ENUMS
        /// <summary>
        /// Members carry explicit numbers, so casting the stored integer 2 yields Done, the default
        /// given to ReturnKeyTypeProperty.
        /// </summary>
        public enum ReturnKeyTypes
        {
            Go = 0,
            Next = 1,
            Done = 2,
        }
        #endregion
        public FExtendedEditor()
        {
        }
    }
}
