/*
 * Handles changes to the four risk assessment dials: dustiness or volatility, scale of use, days
 * of use and hours of use. The view binds a selected index on each dial and then fires one of
 * these commands. The command maps the selected item to a BarrelValue and writes its DatabaseValue
 * and Text into the shared _selectedRiskAssessmentData. It then reruns the risk and hazard
 * calculation on a thread pool task. The dustiness and volatility dial is one control, and
 * _stateOfMatter decides which of the two fields it writes.
 */
using AutoMapper;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Resources;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    public partial class ChemicalRiskAssessmentPageModel
    {
        #region Properties

        /// <summary>
        /// Each read of these properties builds a new Command. The async lambdas run as async void,
        /// so Execute returns before the recalculation it starts has finished.
        /// </summary>
        public ICommand ProcessDustinessVolatilityChangeCommand => new Command(async () => await ExecuteProcessDustinessVolatilityChangeCommand());
        /// <summary>
        /// The handler is synchronous here, but ExecuteVolatilityBarrelLockClickCommand is itself
        /// async void and awaits a validation prompt before it toggles editability.
        /// </summary>
        public ICommand VolatilityBarrelLockClickCommand => new Command(ExecuteVolatilityBarrelLockClickCommand);
        public ICommand SetScaleOfUseBarrelValueCommand => new Command(async () => await ExecuteProcessScaleOfUseChangeCommand());
        public ICommand SetFrequencyOfUseHourBarrelValueCommand => new Command(async () => await ExecuteProcessFrequencyOfUseHoursChangeCommand());
        public ICommand SetFrequencyOfUseDailyBarrelValueCommand => new Command(async () => await ExecuteProcessFrequencyOfUseDailyChangeCommand());

        /// <summary>
        /// Holds the mapped item that is currently shown on the shared dustiness or volatility
        /// dial. The setter is private, so only the commands in this class replace it, and a value
        /// equal by Equals raises no change notification.
        /// </summary>
        public BarrelValue DustinessOrVolatilityBarrelValue
        {
            get => _dustinessOrVolatilityBarrelValue;
            private set
            {
                if (Equals(_dustinessOrVolatilityBarrelValue, value))
                {
                    return;
                }

                _dustinessOrVolatilityBarrelValue = value;
                RaisePropertyChanged();
            }
        }

        public BarrelValue ScaleOfUseBarrelValue
        {
            get => _scaleOfUseBarrelValue;
            private set
            {
                if (Equals(_scaleOfUseBarrelValue, value))
                {
                    return;
                }

                _scaleOfUseBarrelValue = value;
                RaisePropertyChanged();
            }
        }

        public BarrelValue FrequencyOfUseDailyBarrelValue
        {
            get => _frequencyOfUseDailyBarrelValue;
            private set
            {
                if (Equals(_frequencyOfUseDailyBarrelValue, value))
                {
                    return;
                }

                _frequencyOfUseDailyBarrelValue = value;
                RaisePropertyChanged();
            }
        }

        public BarrelValue FrequencyOfUseHourBarrelValue
        {
            get => _frequencyOfUseHourBarrelValue;
            private set
            {
                if (Equals(_frequencyOfUseHourBarrelValue, value))
                {
                    return;
                }

                _frequencyOfUseHourBarrelValue = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands Implementations
        /// <summary>
        /// The barrel value is mapped first because its Text is read back two lines later.
        /// DatabaseValue is what the calculation uses, and Text is what the report request sends.
        /// For example, with ScaleIndex 1, ScaleOfUse becomes Scales[1].DatabaseValue and the
        /// ratings are then recomputed from it.
        /// </summary>
        private async Task ExecuteProcessScaleOfUseChangeCommand()
        {
            ScaleOfUseBarrelValue = Mapper.Map<BarrelValue>(Scales[ScaleIndex]);
            _selectedRiskAssessmentData.ScaleOfUse = Scales[ScaleIndex].DatabaseValue;
            _selectedRiskAssessmentData.ScaleOfUseText = ScaleOfUseBarrelValue.Text;
            Console.WriteLine($"ScaleOfUse: {_selectedRiskAssessmentData.ScaleOfUse}");
            // Task.Run moves the calculation off the UI thread. UpdateSelectedRiskAssessmentAsync
            // later posts the new ratings back through Device.BeginInvokeOnMainThread.
            await Task.Run(RecalculateRiskAndHazardRatingsAsync);
        }

        private async Task ExecuteProcessFrequencyOfUseDailyChangeCommand()
        {
            // Follows the same pattern as the scale command, except that the stored Text comes
            // straight from the list item rather than from the mapped barrel value.
            FrequencyOfUseDailyBarrelValue = Mapper.Map<BarrelValue>(FrequencyOfUseDaily[FrequencyOfUseDailyIndex]);
            _selectedRiskAssessmentData.FrequencyOfUseDaily = FrequencyOfUseDaily[FrequencyOfUseDailyIndex].DatabaseValue;
            _selectedRiskAssessmentData.FrequencyOfUseDailyText = FrequencyOfUseDaily[FrequencyOfUseDailyIndex].Text;
            Console.WriteLine($"FrequencyOfUseDaily: {_selectedRiskAssessmentData.FrequencyOfUseDaily}");
            await Task.Run(RecalculateRiskAndHazardRatingsAsync);
        }

        private async Task ExecuteProcessFrequencyOfUseHoursChangeCommand()
        {
            FrequencyOfUseHourBarrelValue = Mapper.Map<BarrelValue>(FrequencyOfUseHour[FrequencyOfUseHourIndex]);
            _selectedRiskAssessmentData.FrequencyOfUseHour = FrequencyOfUseHour[FrequencyOfUseHourIndex].DatabaseValue;
            _selectedRiskAssessmentData.FrequencyOfUseHourText = FrequencyOfUseHour[FrequencyOfUseHourIndex].Text;
            Console.WriteLine($"FrequencyOfUseHour: {_selectedRiskAssessmentData.FrequencyOfUseHour}");
            await Task.Run(RecalculateRiskAndHazardRatingsAsync);
        }

        /// <summary>
        /// One dial serves both dustiness and volatility. The field it writes depends on the state
        /// of matter, and the other field keeps its previous value. For example, a solid set to
        /// index 2 stores Volatilities[2].DatabaseValue as Dustiness and leaves Volatility
        /// unchanged.
        /// </summary>
        private async Task ExecuteProcessDustinessVolatilityChangeCommand()
        {
            DustinessOrVolatilityBarrelValue = Mapper.Map<BarrelValue>(Volatilities[VolatilityIndex]);
            var databaseValue = Volatilities[VolatilityIndex].DatabaseValue;

            if (_stateOfMatter == StateOfMatter.Solid)
            {
                _selectedRiskAssessmentData.Dustiness = databaseValue;
                _selectedRiskAssessmentData.DustinessText = DustinessOrVolatilityBarrelValue.Text;
                Console.WriteLine($"Dustiness: {databaseValue}");
            }
            else
            {
                _selectedRiskAssessmentData.Volatility = databaseValue;
                _selectedRiskAssessmentData.VolatilityText = DustinessOrVolatilityBarrelValue.Text;
                Console.WriteLine($"Volatility: {databaseValue}");
            }
            await Task.Run(RecalculateRiskAndHazardRatingsAsync);
        }
        #endregion
    }
}
