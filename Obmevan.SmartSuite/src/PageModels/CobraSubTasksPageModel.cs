/*
 * Shows the subtasks of one task as a single-choice list and returns the choice to the page that
 * pushed it. Init gets the task and the Id of the subtask currently in use, and pre-selects the
 * matching subtask. Taps keep at most one item selected and record in _selectedSubTask which one
 * it is. Save pops the page with the chosen SubTask, or with true when the user cleared the
 * choice. Cancel pops with null.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    public class CobraSubTasksPageModel : BasePageModel
    {
        #region Fields

        private ObservableCollection<SelectableItemModel<SubTask>> items;
        private NewTask _task;
        private SelectableItemModel<SubTask> _selectedSubTask;

        /// <summary>
        /// Set by any tap. Save refuses to close until it is set, so an untouched list is never
        /// returned.
        /// </summary>
        private bool isUserClickToTask;

        #endregion

        #region Properties

        public ObservableCollection<SelectableItemModel<SubTask>> Items
        {
            get => items;
            set
            {
                if (Equals(items, value))
                    return;

                items = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand CancelCommand => SingleExecutionCommand.FromFunc(ExecuteCancelCommandAsync);

        public ICommand ItemSelectedCommand => new Command<SelectableItemModel<SubTask>>(ExecuteSelectedControlCommand);

        public ICommand SaveCommand => new Command(async () => await ExecuteSaveCommandAsync());

        #endregion

        #region Overridden

        public override void Init(object initData)
        {
            // The cast result is used without a null check, so callers must pass exactly a
            // Tuple<NewTask, long?>.
            var data = initData as Tuple<NewTask, long?>;
            _task = data.Item1;
            var taskId = data.Item2;
            Items = new ObservableCollection<SelectableItemModel<SubTask>>();

            foreach (var subTask in _task.Tasks)
            {
                // A null Id matches no subtask, so nothing starts selected.
                var x = new SelectableItemModel<SubTask>(subTask, subTask.Name, subTask.Id == taskId);
                if (x.IsSelected)
                {
                    _selectedSubTask = x;
                }
                Items.Add(x);
            }
        }
        #endregion

        #region Methods

        private async Task ExecuteCloseCommandAsync()
        {
            await CoreMethods.PopPageModel(null, true);
        }

        /// <summary>
        /// Keeps at most one selection. Example: A is selected and B is tapped, so A is cleared and
        /// B becomes selected. Tapping B again sets _selectedSubTask to null and B is cleared. The
        /// final toggle runs in every case, so the tapped item always flips.
        /// </summary>
        private void ExecuteSelectedControlCommand(SelectableItemModel<SubTask> model)
        {
            isUserClickToTask = true;
            if (_selectedSubTask == null)
            {
                _selectedSubTask = model;
            }
            else
            {
                if (model != _selectedSubTask)
                {
                    _selectedSubTask.IsSelected = false;
                    _selectedSubTask = model;
                }
                else
                {
                    _selectedSubTask = null;
                }
            }
            model.IsSelected = !model.IsSelected;
        }

        private async Task ExecuteSaveCommandAsync()
        {
            if (!isUserClickToTask)
            {
                await CoreMethods.DisplayAlert("Info", "You don't select or unselect task", "OK");
                return;
            }
            if (_selectedSubTask != null)
            {
                await CoreMethods.PopPageModel(_selectedSubTask.Item, true);
            }
            else
            {
                // Passing true as the returned data tells CobraTasksPageModel.ReverseInit that the
                // task was cleared rather than changed.
                await CoreMethods.PopPageModel((object)true, true);
            }
        }

        private async Task ExecuteCancelCommandAsync()
        {
            await CoreMethods.PopPageModel(null, true);
        }
        #endregion
    }
}
