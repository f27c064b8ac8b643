/*
 * Extends the XLabs label with bindable character spacing, line spacing and a flag for whether
 * font or colour may change. Each setting is backed by a static BindableProperty and a wrapper
 * property. The wrapper's setter skips a value equal to the current one, stores a new one and
 * raises a change notification. Spacing starts at zero and the flag at true, and the class stores
 * these values without acting on them.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Obmevan.SmartSuite.Controls;

namespace Obmevan.SmartSuite.Controls
{
    public class FExtendedLabel : ExtendedLabel
    {
        #region PROPERTY
        /// <summary>
        /// The defaults are written as 0.0 so that their type matches the declared double, since an
        /// int 0 would not match and Create would reject it.
        /// </summary>
        public static readonly BindableProperty CharacterSpacingProperty = BindableProperty.Create("CharacterSpacing", typeof(double), typeof(FExtendedLabel), (object)0.0);
        public static readonly BindableProperty LineSpacingProperty = BindableProperty.Create("LineSpacing", typeof(double), typeof(FExtendedLabel), (object)0.0);
        public static readonly BindableProperty CanChangeFontOrColorProperty = BindableProperty.Create("CanChangeFontOrColor", typeof(bool), typeof(FExtendedLabel), (object)true);
        #endregion

        #region GETSET
        public double CharacterSpacing {
            get
            {
                return (double)GetValue(CharacterSpacingProperty);
            }
            set
            {
                // The comparison is exact, so setting 1.5 over 1.5 returns early, while any
                // differing value, however small the gap, is stored and announced.
                if (this.CharacterSpacing == value)
                {
                    return;
                }
                this.SetValue(CharacterSpacingProperty, (object)value);
                this.OnPropertyChanged("CharacterSpacing");
            }
        }

        public double LineSpacing
        {
            get
            {
                return (double)GetValue(LineSpacingProperty);
            }
            set
            {
                if (this.LineSpacing == value)
                {
                    return;
                }
                this.SetValue(LineSpacingProperty, (object)value);
                this.OnPropertyChanged("LineSpacing");
            }
        }

        public bool CanChangeFontOrColor
        {
            get
            {
                return (bool)GetValue(CanChangeFontOrColorProperty);
            }
            set
            {
                if (this.CanChangeFontOrColor == value)
                {
                    return;
                }
                this.SetValue(CanChangeFontOrColorProperty, (object)value);
                this.OnPropertyChanged("CanChangeFontOrColor");
            }
        }
        #endregion
        public FExtendedLabel()
        {
        }
    }
}
