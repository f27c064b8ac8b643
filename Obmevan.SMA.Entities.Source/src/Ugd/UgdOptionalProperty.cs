/*
 * Bindable model for one optional material property, where the user either picks a predefined
 * option or types a value. By default the constructor puts the optional-logic options ahead of the
 * given items. SelectedOption decides whether input is enabled, and Value ignores empty text while
 * a non-value option is selected. ApplyValue maps incoming text onto an option and a value, and
 * delays typed values so the selected option settles first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.BaseEntities;

namespace Obmevan.SMA.Entities.Source.Ugd
{
    public class UgdOptionalProperty: BaseNotifyObject
    {
        public string PropertyName
        {
            get;
        }


        public ObservableCollection<string> ChooseItemsList
        {
            get;
        }

        public string NotAvailableChooseItem;
        public string ValueChooseItem;

        private readonly string[] _optionalLogicValues;
        private readonly string[] _isDisableInputOptions;

        public bool IsCanInput { get; set; }

        private string _selectedOption;
        /// <summary>
        /// Incremented by each ApplyValue call, so a delayed write can tell that a later call has
        /// superseded it.
        /// </summary>
        private int _applyVersion;
        
        public string SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                // Null is ignored, which keeps the previous option and input state.
                if (value != null)
                {
                    _selectedOption = value;
                    IsCanInput = !_isDisableInputOptions.Contains(_selectedOption);
                    OnPropertyChanged("IsCanInput");
                    OnPropertyChanged("SelectedOption");
                    
                }
            }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                // Empty text is dropped while the selected option is listed and is not the literal
                // "Value", so choosing such an option does not wipe its text.
                if (string.IsNullOrEmpty (value)
                    && !string.Equals (SelectedOption, "Value")
                    && ChooseItemsList.Contains (SelectedOption))
                    return;
                _value = value;
                OnPropertyChanged ("Value");
            }
        }

        public UgdOptionalProperty(string propertyName, IEnumerable<string> chooseItems, string[] optionalLogicValues, string[] isDisableInputOptions, string notAvailableChooseItem, string valueChooseItem, bool isUseOptionalLogic = true)
        {
            _optionalLogicValues = optionalLogicValues;
            _isDisableInputOptions = isDisableInputOptions;
            NotAvailableChooseItem = notAvailableChooseItem;
            ValueChooseItem = valueChooseItem;
            PropertyName = propertyName;

            if (!isUseOptionalLogic)
            {
                ChooseItemsList = new ObservableCollection<string>(chooseItems);
                return;
            }

            // With null or no items, only the optional-logic values are offered.
            var list = chooseItems != null && chooseItems.Any()
                ? _optionalLogicValues.Concat(chooseItems)
                : _optionalLogicValues;

            ChooseItemsList = new ObservableCollection<string>(list);
        }

        public async void ApplyValue(string value)
        {
            var version = ++_applyVersion;
            if (string.IsNullOrEmpty(value))
            {
                // Empty input sets CasNumber to the value option with blank text, and any other
                // property to the not-available option.
                if (PropertyName == "CasNumber")
                {
                    SelectedOption = ValueChooseItem;
                    Value = "";
                }
                else
                {
                    SelectedOption = NotAvailableChooseItem;
                    Value = NotAvailableChooseItem;
                }
                return;
            }

            if (ChooseItemsList.Contains(value))
            {
                SelectedOption = ChooseItemsList.First(x => x == value);
                Value = value;
                return;
            }

            SelectedOption = ValueChooseItem;
            // Waits 200 ms, then writes Value only if no later ApplyValue call has started; for
            // example, quick calls with "a" then "b" leave "b".
            await Task.Delay(200);
            if (version == _applyVersion)
                Value = value;
        }
    }
}
