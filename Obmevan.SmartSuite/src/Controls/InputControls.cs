/*
 * Wraps or extends Xamarin.Forms input controls so a page model can drive them through bindable
 * properties and hears about user actions only through commands. PickerView and SSExtendedSwitch
 * host an inner control and copy bound values into it under a guard flag (_syncing, _updating), so
 * the change events those copies raise are ignored and no command runs for them. SSSlider mirrors
 * two bindable bounds into Slider's own Minimum and Maximum, and SSExtendedSearchBar turns a
 * cleared text into a command. Each bound command is executed only when its CanExecute returns
 * true for the same argument.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls
{
    /// <summary>
    /// Picker bound to an index (two-way); OnChangedValueCommand runs after the user picks a value.
    /// </summary>
    public class PickerView : ContentView
    {
        /// <summary>
        /// Replacing the list goes through Sync, so the inner picker gets the new items and then
        /// has its index re-checked against the new count; any SelectedIndexChanged the picker
        /// raises meanwhile is ignored.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(PickerView),
            propertyChanged: (b, o, n) => ((PickerView)b).Sync(() => ((PickerView)b)._picker.ItemsSource = (IList)n));

        /// <summary>
        /// Defaults to -1 (nothing selected) and is two-way, so a user pick written back in the
        /// constructor's handler reaches the page model; a change from either side is pushed to the
        /// picker through Sync(null).
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PickerView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((PickerView)b).Sync(null));

        public static readonly BindableProperty OnChangedValueCommandProperty = BindableProperty.Create(nameof(OnChangedValueCommand), typeof(ICommand), typeof(PickerView));

        private readonly Picker _picker = new Picker();
        /// <summary>
        /// True only while Sync writes to _picker; the SelectedIndexChanged handler returns early
        /// then, so changes made from code never run OnChangedValueCommand.
        /// </summary>
        private bool _syncing;

        public PickerView()
        {
            Content = _picker;
            _picker.SelectedIndexChanged += (s, e) =>
            {
                if (_syncing)
                    return;
                // Writing SelectedIndex fires its propertyChanged, whose Sync writes the same
                // index back to the picker under the guard, and the two-way binding updates the
                // source before the command runs with the new index.
                SelectedIndex = _picker.SelectedIndex;
                if (OnChangedValueCommand?.CanExecute(SelectedIndex) == true)
                    OnChangedValueCommand.Execute(SelectedIndex);
            };
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public ICommand OnChangedValueCommand
        {
            get => (ICommand)GetValue(OnChangedValueCommandProperty);
            set => SetValue(OnChangedValueCommandProperty, value);
        }

        /// <summary>Copies values to the inner picker without running the command.</summary>
        private void Sync(System.Action change)
        {
            _syncing = true;
            change?.Invoke();
            // An index at or past the item count shows as -1, with a null ItemsSource counting as
            // 0 items; e.g. SelectedIndex 3 with 2 items leaves the picker blank while
            // SelectedIndex itself stays 3. An index of -1 passes through as is.
            _picker.SelectedIndex = SelectedIndex < (ItemsSource?.Count ?? 0) ? SelectedIndex : -1;
            _syncing = false;
        }
    }

    /// <summary>
    /// Slider with a bindable range; OnChangedValueCommand runs when the user releases it.
    /// </summary>
    public class SSSlider : Slider
    {
        /// <summary>
        /// Propagates the bound minimum to Slider.Minimum through SetRange, paired with the
        /// slider's current Maximum; propertyChanged fires only on change, so the defaults 0 and 1,
        /// which match Slider's own default range, are never pushed.
        /// </summary>
        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(nameof(MinimumValue), typeof(double), typeof(SSSlider), 0.0,
            propertyChanged: (b, o, n) => ((SSSlider)b).SetRange((double)n, ((SSSlider)b).Maximum));

        /// <summary>
        /// Paired with the current Minimum; e.g. range 0..1 and MaximumValue = 100 gives
        /// SetRange(0, 100), keeping Minimum 0 and raising Maximum to 100.
        /// </summary>
        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(SSSlider), 1.0,
            propertyChanged: (b, o, n) => ((SSSlider)b).SetRange(((SSSlider)b).Minimum, (double)n));

        public static readonly BindableProperty OnChangedValueCommandProperty = BindableProperty.Create(nameof(OnChangedValueCommand), typeof(ICommand), typeof(SSSlider));

        public SSSlider()
        {
            // Runs once per drag, on release, with the final Value; values passed while dragging
            // and Value set from code do not trigger it.
            DragCompleted += (s, e) =>
            {
                if (OnChangedValueCommand?.CanExecute(Value) == true)
                    OnChangedValueCommand.Execute(Value);
            };
        }

        public double MinimumValue
        {
            get => (double)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public double MaximumValue
        {
            get => (double)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        public ICommand OnChangedValueCommand
        {
            get => (ICommand)GetValue(OnChangedValueCommandProperty);
            set => SetValue(OnChangedValueCommandProperty, value);
        }

        /// <summary>Sets the bounds in the order Slider accepts (minimum never above maximum).</summary>
        private void SetRange(double minimum, double maximum)
        {
            // Compares against the slider's current Maximum, not the requested one; e.g. range
            // 0..100 and SetRange(20, 100) takes the else branch, setting Minimum 20 and then
            // Maximum 100.
            if (minimum > Maximum)
            {
                Maximum = maximum;
                Minimum = minimum;
            }
            else
            {
                Minimum = minimum;
                Maximum = maximum;
            }
        }
    }

    /// <summary>
    /// Search bar that also runs CancelCommand when its text is cleared.
    /// </summary>
    public class SSExtendedSearchBar : SearchBar
    {
        public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(SSExtendedSearchBar));

        public static readonly BindableProperty IsUnobstrusiveValidationEnabledProperty = BindableProperty.Create(nameof(IsUnobstrusiveValidationEnabled), typeof(bool),
            typeof(SSExtendedSearchBar), false);

        public SSExtendedSearchBar()
        {
            TextChanged += (s, e) =>
            {
                // Fires only on a change from some text to empty: "ab" to "" runs the command,
                // while null to "" does not. The command gets null as its parameter.
                if (string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && CancelCommand?.CanExecute(null) == true)
                    CancelCommand.Execute(null);
            };
        }

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        public bool IsUnobstrusiveValidationEnabled
        {
            get => (bool)GetValue(IsUnobstrusiveValidationEnabledProperty);
            set => SetValue(IsUnobstrusiveValidationEnabledProperty, value);
        }
    }

    /// <summary>
    /// Two-sided switch "LeftText | RightText": off chooses left, on chooses right; the chosen
    /// side's text takes ActivateTextColor and the user's choice runs ChooseLeft/RightCommand.
    /// </summary>
    public class SSExtendedSwitch : ContentView
    {
        /// <summary>
        /// Not two-way: the control only reads IsToggled, and every change redraws the switch and
        /// both label colours through Update.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(SSExtendedSwitch), false,
            propertyChanged: (b, o, n) => ((SSExtendedSwitch)b).Update());
        public static readonly BindableProperty LeftTextProperty = BindableProperty.Create(nameof(LeftText), typeof(string), typeof(SSExtendedSwitch),
            propertyChanged: (b, o, n) => ((SSExtendedSwitch)b)._left.Text = (string)n);
        public static readonly BindableProperty RightTextProperty = BindableProperty.Create(nameof(RightText), typeof(string), typeof(SSExtendedSwitch),
            propertyChanged: (b, o, n) => ((SSExtendedSwitch)b)._right.Text = (string)n);
        public static readonly BindableProperty ChooseLeftCommandProperty = BindableProperty.Create(nameof(ChooseLeftCommand), typeof(ICommand), typeof(SSExtendedSwitch));
        public static readonly BindableProperty ChooseRightCommandProperty = BindableProperty.Create(nameof(ChooseRightCommand), typeof(ICommand), typeof(SSExtendedSwitch));
        public static readonly BindableProperty ActivateTextColorProperty = BindableProperty.Create(nameof(ActivateTextColor), typeof(Color), typeof(SSExtendedSwitch), Color.White,
            propertyChanged: (b, o, n) => ((SSExtendedSwitch)b).Update());
        public static readonly BindableProperty NonActivateTextColorProperty = BindableProperty.Create(nameof(NonActivateTextColor), typeof(Color), typeof(SSExtendedSwitch), Color.Gray,
            propertyChanged: (b, o, n) => ((SSExtendedSwitch)b).Update());

        private readonly Label _left = new Label { VerticalOptions = LayoutOptions.Center };
        private readonly Label _right = new Label { VerticalOptions = LayoutOptions.Center };
        private readonly Switch _switch = new Switch();
        /// <summary>
        /// True while Update writes IsToggled into _switch, so the Toggled event raised by that
        /// write is not taken for a user choice.
        /// </summary>
        private bool _updating;

        public SSExtendedSwitch()
        {
            _switch.Toggled += (s, e) =>
            {
                if (_updating)
                    return;
                // A user toggle or a label tap picks the command by the switch's new position:
                // true runs ChooseRightCommand, false runs ChooseLeftCommand.
                var command = e.Value ? ChooseRightCommand : ChooseLeftCommand;
                if (command?.CanExecute(null) == true)
                    command.Execute(null);
                // Update resets the switch from IsToggled, which this handler never writes, so the
                // switch keeps the user's position only if the command has changed the bound
                // IsToggled; otherwise it goes back to the bound side.
                Update();
            };
            // Tapping the side already chosen changes nothing, so no Toggled event and no command
            // follow.
            _left.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => _switch.IsToggled = false) });
            _right.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => _switch.IsToggled = true) });
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _left, _switch, _right } };
            // Needed because propertyChanged does not fire for defaults; without it the initial
            // colours (left White, right Gray) would never be set.
            Update();
        }

        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public string LeftText { get => (string)GetValue(LeftTextProperty); set => SetValue(LeftTextProperty, value); }
        public string RightText { get => (string)GetValue(RightTextProperty); set => SetValue(RightTextProperty, value); }
        public ICommand ChooseLeftCommand { get => (ICommand)GetValue(ChooseLeftCommandProperty); set => SetValue(ChooseLeftCommandProperty, value); }
        public ICommand ChooseRightCommand { get => (ICommand)GetValue(ChooseRightCommandProperty); set => SetValue(ChooseRightCommandProperty, value); }
        public Color ActivateTextColor { get => (Color)GetValue(ActivateTextColorProperty); set => SetValue(ActivateTextColorProperty, value); }
        public Color NonActivateTextColor { get => (Color)GetValue(NonActivateTextColorProperty); set => SetValue(NonActivateTextColorProperty, value); }

        /// <summary>Shows IsToggled on the switch and colours the chosen side.</summary>
        private void Update()
        {
            _updating = true;
            _switch.IsToggled = IsToggled;
            _updating = false;
            _left.TextColor = IsToggled ? NonActivateTextColor : ActivateTextColor;
            _right.TextColor = IsToggled ? ActivateTextColor : NonActivateTextColor;
        }
    }
}
