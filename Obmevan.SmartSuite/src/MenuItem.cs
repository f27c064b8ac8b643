/*
 * Holds the bindable state of one menu entry: its mode, selection flag, title, id and two icon
 * sources. Every setter compares the new value with the stored one, returns early when they match,
 * and otherwise stores it and calls BaseModel's OnPropertyChanged.
 */
using System;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Models;

namespace Obmevan.SmartSuite
{
    public class MenuItem: BaseModel
    {
        private Mode mode;
        public Mode Mode
        {
            get => mode;
            set
            {
                // Setting the same Mode again returns before OnPropertyChanged, so repeated
                // assignments raise no notification.
                if(mode == value)
                    return;  
                
                mode = value;
                OnPropertyChanged();
            }
        }
        
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if(isSelected == value)
                    return;  
                
                isSelected = value;
                OnPropertyChanged();
            }
        }

        private string title;
        public string Title
        {
            get => title;
            set
            {
                // The ordinal comparison is case-sensitive, so changing "Home" to "home" counts as
                // a change and notifies, while null to null does not.
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;

                title = value;
                OnPropertyChanged();
            }
        }

        private string id;
        public string Id
        {
            get => id;
            set
            {
                if (string.Equals(id, value, StringComparison.Ordinal))
                    return;

                id = value;
                OnPropertyChanged();
            }
        }

        private string iconSource;
        public string IconSource
        {
            get => iconSource;
            set
            {
                if (string.Equals(iconSource, value, StringComparison.Ordinal))
                    return;

                iconSource = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// This is kept apart from IconSource, and nothing in this class picks between the two from
        /// IsSelected.
        /// </summary>
        private string iconSourceSelected;
        public string IconSourceSelected
        {
            get => iconSourceSelected;
            set
            {
                if (string.Equals(iconSourceSelected, value, StringComparison.Ordinal))
                    return;

                iconSourceSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
