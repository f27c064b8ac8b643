/*
 * Collects an account request through data-annotation rules: IsModelValidAsync checks the
 * [Required], [EmailAddress] and [Phone] attributes on the properties, so Name, Company and
 * EmailAddress must be filled, PhoneNumber is checked only for phone format and Comment not at
 * all. The entered fields go only to Logger.Info.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using IR.XF.Standard.Framework.Helpers;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Request for an account: the form is checked, logged and confirmed, then the page closes.
    /// </summary>
    public class SignUpPageModel : FormBasedViewModel
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Company { get; set; }

        [Required, EmailAddress]
        public string EmailAddress { get; set; }

        [Phone]
        public string PhoneNumber { get; set; }

        public string Comment { get; set; }

        public ICommand SingUpCommand => SingleExecutionCommand.FromFunc(async () =>
        {
            // A form that fails those checks ends the command here, before anything is logged or
            // shown.
            if (!await IsModelValidAsync(this, true, false, null))
                return;

            Logger.Info($"Sign up requested: {Name}, {Company}, {EmailAddress}, {PhoneNumber}, {Comment}");
            await CoreMethods.DisplayAlert(CommonRes.Info, CommonRes.Send, CommonRes.OK);
            await CoreMethods.PopPageModel();
        });
    }
}
