/*
 * Base for pages that pick one item from a bound list. Selecting an item clears the earlier
 * selection, marks the new one, and sets a flag that makes the selection command report it cannot
 * run; this class never clears that flag. Cancel closes the page modally without changing
 * anything.
 */
using Obmevan.SmartSuite.Models;
using IR.XF.Standard.Framework.Helpers;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public abstract class BaseSelectSingleItemPageModel : BasePageModel
    {
        /// <summary>
        /// Set on the first selection and never reset in this class, so CanExecute returns false
        /// from then on.
        /// </summary>
        private bool _itemSelected;

        private ObservableCollection<SelectableItemModel> _items;

        public ObservableCollection<SelectableItemModel> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value))
                {
                    return;
                }

                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public ICommand CancelCommand => SingleExecutionCommand.FromFunc(async () => await ExecuteCancelCommandAsync());

        private async Task ExecuteCancelCommandAsync()
        {
            Logger.Trace("Cancel button clicked");

            await CoreMethods.PopPageModel(null, true);
        }

        /// <summary>
        /// A new Command is built each time the property is read, with CanExecute as its gate.
        /// </summary>
        public ICommand ItemSelectedCommand => new Command<SelectableItemModel>(async item => await ExecuteItemSelectedCommandAsync(item), CanExecute);

        private bool CanExecute(SelectableItemModel arg)
        {
            return !_itemSelected;
        }

        protected virtual async Task ExecuteItemSelectedCommandAsync(SelectableItemModel model)
        {
            _itemSelected = true;

            // Only the first selected item is cleared; if nothing is selected yet, only the new
            // item gets marked.
            var parentItem = Items.FirstOrDefault(i => i.IsSelected);

            if(parentItem != null)
            {
                parentItem.IsSelected = false;
            }
            
            // The new item is marked last, so choosing the item that is already selected leaves it
            // selected.
            model.IsSelected = true;

            await Task.Delay(50);
        }
    }
}
