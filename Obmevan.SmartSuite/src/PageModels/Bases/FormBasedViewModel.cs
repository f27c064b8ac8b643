/*
 * Adds data-annotation validation to page models that hold forms. IsModelValidAsync checks every
 * attribute through Validate. On failure it waits briefly, turns on the inline error state, builds
 * ErrorMessage, and can also show an alert. A valid model leaves ErrorMessage and
 * IsUnobstrusiveValidationEnabled as the last failure set them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public abstract class FormBasedViewModel : BasePageModel
    {
        private bool _isUnobstrusiveValidationEnabled;

        private string _errorMessage;

        public bool IsUnobstrusiveValidationEnabled
        {
            get
            {
                return _isUnobstrusiveValidationEnabled;
            }
            set
            {
                if (_isUnobstrusiveValidationEnabled == value)
                    return;

                _isUnobstrusiveValidationEnabled = value;
                RaisePropertyChanged(nameof(IsUnobstrusiveValidationEnabled));
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        protected async Task<bool> IsModelValidAsync<T>(T model, bool displayAlert, bool overrideDisplayErrorMessage, string errorMessage)
        {
            // The results list holds one entry per failing attribute and is empty when validation
            // passes.
            var result = Validate(model, out var results);
            if (!result)
            {
                // KOSTYL`
                await Task.Run(() =>
                {
                    return Task.Delay(800);
                });

                IsUnobstrusiveValidationEnabled = true;
                // Without the override, the messages are joined with newlines; for example, two
                // failures give "Name is required\nEmail is invalid". With the override, the
                // errorMessage argument replaces them.
                ErrorMessage = overrideDisplayErrorMessage ? errorMessage : string.Join("\n", results.Select(o => o.ErrorMessage));

                if (displayAlert)
                {
                    // The alert goes through CurrentPage rather than CoreMethods and shows the
                    // same ErrorMessage text.
                    await CurrentPage.DisplayAlert(CommonRes.Validator_ValidationProblem, ErrorMessage, "Ok");
                }
            }

            return result;
        }

        protected static bool Validate<T>(T model, out ICollection<ValidationResult> results)
        {
            var context = new ValidationContext(model);
            results = new List<ValidationResult>();
            // Passing true checks every validation attribute, not only Required. Nested objects
            // are not validated.
            var result = Validator.TryValidateObject(model, context, results, true);

            return result;
        }
    }
}
