using System;
using System.Windows.Input;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Popup
{
    /// <summary>
    /// A question shown over the page: title, message, accept and cancel texts come as init data
    /// (an empty cancel text hides that button); the opener gets back whether it was accepted and
    /// whether the question should not be shown again.
    /// </summary>
    public class DialogChangeModePageModel : BasePageModel
    {
        private bool _isNotShowDialogAgain;

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string AcceptButtonText { get; private set; } = CommonRes.OK;

        public string CancelButtonText { get; private set; } = CommonRes.Cancel;

        public bool IsShowCheckboxButton { get; private set; }

        public bool IsNotShowDialogAgain
        {
            get => _isNotShowDialogAgain;
            set { _isNotShowDialogAgain = value; RaisePropertyChanged(nameof(IsNotShowDialogAgain)); }
        }

        public ICommand ChangeShowDialogCommand => new Command(() => IsNotShowDialogAgain = !IsNotShowDialogAgain);

        public ICommand ApproveCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PopPageModel(new Tuple<bool, bool>(true, IsNotShowDialogAgain), true));

        public ICommand CancelCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PopPageModel(new Tuple<bool, bool>(false, IsNotShowDialogAgain), true));

        /// <summary>
        /// Init data: title, message, accept text, cancel text and whether the "don't show again"
        /// box is offered.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData is Tuple<string, string, string, string, bool> data)
            {
                Title = data.Item1;
                Message = data.Item2;
                AcceptButtonText = data.Item3;
                CancelButtonText = data.Item4;
                IsShowCheckboxButton = data.Item5;
            }
        }
    }
}
