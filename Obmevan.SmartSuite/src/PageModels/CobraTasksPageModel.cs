/*
 * Lists tasks for choosing the one a risk assessment uses, through the single-selection base page
 * model. A task starts selected when one of its subtasks has the assessment's TaskId. Picking a
 * task opens CobraSubTasksPageModel for that task. Its return value comes back through
 * ReverseInit, which updates the assessment and then closes this page too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels
{
    public class CobraTasksPageModel : BaseSelectSingleItemPageModel
    {
        #region Fields

        private readonly IChemicalManager _chemicalManager;
        private RiskAssessmentData _riskAssessment;

        #endregion

        #region Constructor

        public CobraTasksPageModel(IChemicalManager chemicalManager)
        {
            _chemicalManager = chemicalManager;
        }

        #endregion
        
        protected override async Task ExecuteItemSelectedCommandAsync(SelectableItemModel model)
        {
            // Passes the current TaskId so the subtask page can pre-select it; the assessment
            // itself is not passed and is changed only in ReverseInit.
            await CoreMethods.PushPageModel<CobraSubTasksPageModel>(new Tuple<NewTask, long?>((NewTask)model.Item, _riskAssessment.TaskId), true, false);
        }

        #region Overridden

        public override void Init(object initData)
        {
            
            var data = initData as Tuple<RiskAssessmentData, List<NewTask>>;

            if (data == null)
                return;

            _riskAssessment = data.Item1;

            Items = new ObservableCollection<SelectableItemModel>();

            foreach (var item in data.Item2)
                Items.Add(new SelectableItemModel(item, item.Name,
                    item.Tasks.Any(x => x.Id == _riskAssessment.TaskId)));
        }

        public override async void ReverseInit(object returnedData)
        {
            // A bool return means the user cleared the selection. Any other value is cast to
            // SubTask and becomes the assessment's new task. In both cases this page pops after
            // the change, so the user lands back on the page that opened it.
            if (returnedData is bool)
            {
                _riskAssessment.ChangeTask(null);
                await CoreMethods.PopPageModel(null, true);

                return;
            }
            var subTask = (SubTask)returnedData;

            _riskAssessment.ChangeTask(subTask);
            await CoreMethods.PopPageModel(null, true);
        }
        #endregion
    }
}
