/*
 * Lets the user tick which controls apply to a risk assessment and writes the choice back when the
 * page closes. Init gets the assessment and every available control, and wraps each control in a
 * selectable item that starts ticked when the assessment already lists its Id. Each tap flips one
 * item only if the user holds both edit privileges. Closing replaces the assessment's control list
 * with the ticked Ids and flags it for recalculation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    public class CobraControlsPageModel : BasePageModel
    {
        #region Fields

        private ObservableCollection<SelectableItemModel<Control>> items;
        private RiskAssessmentData _riskAssessment;

        #endregion

        #region Properties

        public ObservableCollection<SelectableItemModel<Control>> Items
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

        public ICommand CloseCommand => SingleExecutionCommand.FromFunc(ExecuteCloseCommandAsync);

        public ICommand SelectedControlCommand =>
            new Command<SelectableItemModel<Control>>(ExecuteSelectedControlCommand);

        #endregion

        #region Overridden

        public override void Init(object initData)
        {
            // Any other argument type leaves Items and _riskAssessment null, so the close command
            // must not run after such an Init.
            var data = initData as Tuple<RiskAssessmentData, List<Control>>;

            if (data == null)
                return;

            _riskAssessment = data.Item1;
            Items = new ObservableCollection<SelectableItemModel<Control>>();

            foreach (var item in data.Item2)
                Items.Add(new SelectableItemModel<Control>(item, item.Name, _riskAssessment.Controls.Contains(item.Id)));
        }

        #endregion

        #region Methods

        private async Task ExecuteCloseCommandAsync()
        {
            // The old list is replaced, not merged, so unticked Ids drop out; Ids keep the order
            // of Items, not the order the user ticked them.
            _riskAssessment.Controls = Items.Where(x => x.IsSelected).Select(x => x.Item.Id).ToList();
            _riskAssessment.RequiresRecalculation();

            await CoreMethods.PopPageModel(null, true);
        }

        private async void ExecuteSelectedControlCommand(SelectableItemModel<Control> model)
        {
            // Both privileges are needed: lacking either one shows the alert and leaves the tick
            // unchanged.
            if (!ApplicationSettings.SystemPrivilegesList.Contains(SystemPrivileges.RaskAssessmentModification) ||
                !ApplicationSettings.SystemPrivilegesList.Contains(SystemPrivileges.EditAndRecalculateRiskAssessment))
            {
                await ShowNotificationAsync(Resources.CommonRes.Alert,
                    Resources.SmartSuiteRes.RiskAssessmentEditNotAllowed);

                return;
            }

            model.IsSelected = !model.IsSelected;
        }

        #endregion
    }
}
