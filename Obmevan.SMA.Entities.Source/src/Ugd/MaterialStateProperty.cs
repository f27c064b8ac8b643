/*
 * Bindable holder of a material state, with a list of display names taken from the description
 * attribute of each UgdMaterialStateEnum member. Only SelectedMaterialState raises change
 * notifications.
 */
using System;
using System.Collections.ObjectModel;
using Obmevan.SMA.Entities.Helpers;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Enums.Ugd;

namespace Obmevan.SMA.Entities.Source.Ugd
{
    public class MaterialStateProperty : BaseNotifyObject
    {
        public UgdMaterialStateEnum MaterialState { get; set; }

        public ObservableCollection<string> MaterialStateNamesCollection { get; set; }

        private string _selectedMaterialState;
        public string SelectedMaterialState
        {
            get { return _selectedMaterialState; }
            set
            {
                _selectedMaterialState = value;
                OnPropertyChanged("SelectedMaterialState");
            }
        }

        public MaterialStateProperty()
        {
            FillMateroalStateNamesCollection();
        }

        /// <summary>
        /// Adds one name per enum value, in the order Enum.GetValues returns, which is by
        /// underlying value.
        /// </summary>
        private void FillMateroalStateNamesCollection()
        {
            MaterialStateNamesCollection = new ObservableCollection<string>();

            foreach (
                var t in Enum.GetValues(typeof (UgdMaterialStateEnum))
                )
            {
                MaterialStateNamesCollection.Add(t.GetDescriptionAttributeString());
            }
            // Replaces the list with a copy holding the same names; no change notification is
            // raised for the property.
            MaterialStateNamesCollection = new ObservableCollection<string>(MaterialStateNamesCollection);
        }
    }
}
