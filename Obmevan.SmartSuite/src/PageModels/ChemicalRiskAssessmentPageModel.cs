/*
 * Drives the chemical risk assessment screen: it loads one assessment, lets the user edit its
 * inputs, recalculates its hazard and risk ratings, saves it and opens its reports. Init loads the
 * folder, calculation setup, tasks, controls, the full record by TableId and the SDS settings. It
 * then fills the dials and runs a first calculation. Every edit writes into
 * _selectedRiskAssessmentData and calls RecalculateRiskAndHazardRatingsAsync, and
 * UpdateSelectedRiskAssessmentAsync writes the results back. When the calculated physical state
 * changes, that method reapplies the dials and calculates again. IsLock gates editing, and locking
 * the screen again triggers a save. Reports are cached locally under the JSON of their request.
 */
using AutoMapper;
using Obmevan.RiskAssessmentLogic;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;
using Obmevan.SmartSuite.Core.EventArguments;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.PageModels.Settings;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using CommonRes = Obmevan.SmartSuite.Resources.CommonRes;
using SmartSuiteRes = Obmevan.SmartSuite.Resources.SmartSuiteRes;

namespace Obmevan.SmartSuite.PageModels
{
    public partial class ChemicalRiskAssessmentPageModel : BasePageModel
    {
        #region Variables
        /// <summary>
        /// Set to true after a save succeeds and never reset here. Back navigation then reloads the
        /// record and hands it to the previous page instead of popping with no data.
        /// </summary>
        private bool _needUpdateParentPageModel;
        /// <summary>
        /// Backing field for the JSON of the report request as it stood at the end of Init. After a
        /// save it is compared with a fresh key to decide whether the cached report must be
        /// dropped.
        /// </summary>
        private string _lastJsonKey;
        private string _lastJsonKeyOfThisRA
        {
            get => _lastJsonKey;
            set
            {
                // Ordinal comparison, so only an exact string change raises the notification.
                if (!string.Equals(_lastJsonKey, value, StringComparison.Ordinal))
                {
                    _lastJsonKey = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _chemicalName;
        private Folder _folder;
        private int _operationTemperature;
        /// <summary>
        /// A null rating is kept apart from 0 by the Equals check in the HazardRating and
        /// RiskRating setters.
        /// </summary>
        private int? _hazardRating;
        private int? _riskRating;
        private List<BarrelValue> _volatilityDustinessBarrelItems;
        private RiskAssessmentCalculationManagerInitData _initdata;
        /// <summary>
        /// The single record that the commands, the calculation, the save request and the report
        /// request all read and write. Init replaces it with the copy loaded by TableId.
        /// </summary>
        private RiskAssessmentData _selectedRiskAssessmentData;
        /// <summary>
        /// Set by every recalculation. GenerateRequestForReport reads its adopted control level and
        /// respiratory protection, so it must be filled before a report key is built.
        /// </summary>
        private RiskAssessmentCalculatedData _lastRiskAssessmentCalculatedData;
        private List<BarrelValueModel> _volatilities;
        private int _volatilityIndex;
        private List<BarrelValueModel> _scales;
        private int _scaleIndex;
        private List<BarrelValueModel> _frequencyOfUseDaily;
        private int _frequencyOfUseDailyIndex;
        private List<BarrelValueModel> _frequencyOfUseHour;
        private int _frequencyOfUseHourIndex;
        private bool _isRiskAssessmentEdited;
        /// <summary>
        /// The screen opens locked, so editing needs an explicit unlock through LockScreenCommand.
        /// </summary>
        private bool _isLock = true;
        private bool _isUserCanGetRAReport;
        private bool _isUserCanGetMiniReport;
        private bool _isLockVolatilityVisible;
        private bool _isUserCanChangeVolatilityValue;
        private bool _isVolatilityLockByPhysicalState;
        /// <summary>
        /// Set from a task's extra logic barrel entries. It blocks unlocking the volatility dial
        /// until a task change clears it.
        /// </summary>
        private bool _isVolatilityLockByTaskExtraLogic;
        private bool _isScaleLockByTaskExtraLogic;
        private bool _isFrequencyOfHourLockByTaskExtraLogic;
        private bool _isFrequencyOfDayByTaskExtraLogic;
        private BarrelValue _dustinessOrVolatilityBarrelValue;
        private BarrelValue _scaleOfUseBarrelValue;
        private BarrelValue _frequencyOfUseDailyBarrelValue;
        private BarrelValue _frequencyOfUseHourBarrelValue;

        private readonly ISettingsManager _settingsManager;
        private readonly IChemicalManager _chemicalManager;
        private readonly IRiskAssessmentManager _raManager;
        private readonly IRiskAssessmentCalculationManager _calculationManager;
        private readonly ILocalStorage _localStorage;
        /// <summary>
        /// The state the dials are currently built for. UpdateSelectedRiskAssessmentAsync compares
        /// it with the newly calculated state to detect a switch between solid, liquid and gas.
        /// </summary>
        private StateOfMatter _stateOfMatter;
        private VgdOption _usedVgdOption;
        private RiskAssessmentCalculationTypeEnum _usedCalculationType;
        private SdsSettings _settings;
        private List<Control> _controlsList;
        private List<NewTask> _tasksList;
        private bool _isUserCanChangeData;
        #endregion

        #region Initialization
        public ChemicalRiskAssessmentPageModel(IChemicalManager chemicalManager, 
                                               IRiskAssessmentManager manager,
                                               ISettingsManager settingsManager,
                                               ILocalStorage localStorage)
        {
            _chemicalManager = chemicalManager;
            _raManager = manager;
            _settingsManager = settingsManager;
            _localStorage = localStorage;
            // The calculation manager is created here rather than injected, and it stays
            // uninitialized until InitilizeCalculationManagerAsync receives init data.
            _calculationManager = new RiskAssessmentCalculationManager();
            // The volatility dial starts read-only and is only opened by an unlock of the screen
            // or by the dial's own lock button.
            IsUserCanChangeVolatilityValue = false;
        }

        private bool _isDataInitialized;
        /// <summary>
        /// Init is async void and cannot be awaited, so this polls the flag that Init sets at its
        /// end every 150 ms. It never returns false; it completes only once Init has set the flag.
        /// </summary>
        public async Task<bool> InitializeDataExternally(RiskAssessmentData data)
        {
            _isDataInitialized = false;
            Init(data);
            while (true)
            {
                if (_isDataInitialized)
                {
                    return true;
                }
                await Task.Delay(150);
            }
        }

        /// <summary>
        /// Solids use the "Dustiness" and "Scale (Solid)" barrels, while liquids and gases share
        /// "Volatility" and "Scale (Liquid)". A state outside the three matches no case, so the
        /// dials stay as they were. The state is read from PhysicalState, which the calculation
        /// result has just set. That makes the next calculation see matching states and stops the
        /// reapply loop in UpdateSelectedRiskAssessmentAsync.
        /// </summary>
        private async Task ApplyRiskAssessmentDataAsync()
        {
            OperationTemperature = _selectedRiskAssessmentData.OperatingTemperature.GetValueOrDefault();
            _stateOfMatter = GetStateOfMatter(_selectedRiskAssessmentData.PhysicalState);
            switch (_stateOfMatter)
            {
                //set inital h/r barrels and barrel values
                case StateOfMatter.Solid:
                    FillBarrels(_selectedRiskAssessmentData, _initdata, _stateOfMatter, "Dustiness", "Scale (Solid)");
                    break;
                case StateOfMatter.Liquid:
                    FillBarrels(_selectedRiskAssessmentData, _initdata, _stateOfMatter, "Volatility", "Scale (Liquid)");
                    break;
                case StateOfMatter.Gas:
                    FillBarrels(_selectedRiskAssessmentData, _initdata, _stateOfMatter, "Volatility", "Scale (Liquid)");
                    break;
            }
            //set inital h/r ratings
            await RecalculateRiskAndHazardRatingsAsync();

            // The lock flags are updated after the calculation because it can change
            // PhysicalState, and that state decides whether a boiling-point lock applies.
            VolatilityLockVisibleUpdate();
            VolatilityLockLogic();
        }

        /// <summary>
        /// The cast throws if initData is not a RiskAssessmentData. From the passed object only the
        /// name, FolderId and TableId are used; the full record is loaded again by TableId. The
        /// steps are ordered so that the calculation setup, the record and the settings all exist
        /// before the first calculation and before the report key is built.
        /// </summary>
        public override async void Init(object initData)
        {
            RiskAssessmentData raData = (RiskAssessmentData)initData;

            // Set Title and Folder
            ChemicalName = raData.ChemicalName;
            Folder = await _chemicalManager.GetFolderById(raData.FolderId);
            _isUserCanChangeData = IsCanUserCanChangeRa(Folder, ApplicationSettings.SystemPrivilegesList);
            // This call is awaited so that _initdata, _usedVgdOption and _usedCalculationType are
            // set before FillBarrels and the first calculation run.
            await InitilizeCalculationManagerAsync();
            // Get tasks
            _tasksList = await _raManager.GetRiskAssessmentTasks();
            
            _controlsList = await _raManager.GetRiskAssessmentControls();
            _selectedRiskAssessmentData = await _raManager.GetRiskAssessmentDataById(raData.TableId);
            // Both subscriptions are made on the reloaded record. Edits made by the controls and
            // tasks pages reach this page through these events.
            _selectedRiskAssessmentData.RequiresRecalculationRisksEvent += RequiresRecalculationRisksEventCallBack;
            _selectedRiskAssessmentData.TaskChangeEvent += TaskExtraLogicChangeEventCallBack;

            // The calculation-facing PhysicalState starts equal to the stored State.
            _selectedRiskAssessmentData.PhysicalState = _selectedRiskAssessmentData.State;
            _stateOfMatter = GetStateOfMatter(_selectedRiskAssessmentData.State);
            if(_stateOfMatter == StateOfMatter.Liquid )
            {
                // A liquid's volatility is reset to 2 rather than taken from the stored value, as
                // is also done when a recalculation turns the state into liquid.
                _selectedRiskAssessmentData.Volatility = 2;
            }
            // Loaded before the dials are applied because GenerateRequestForReport, called at the
            // end, reads country, language and format from these settings.
            _settings = await _settingsManager.GetSdsSettingsAsync();
            await ApplyRiskAssessmentDataAsync();
            VolatilityLockVisibleUpdate();
            VolatilityLockLogic();
            IsUserCanGetMiniReport = _selectedRiskAssessmentData.MsdsId.HasValue;
            IsUserCanGetRAReport = CheckIfRaReportIsAvailable();
            // _isLock starts as true, so on a first Init this leaves the volatility dial
            // read-only.
            IsUserCanChangeVolatilityValue = !IsLock;
            _isDataInitialized = true;
            var request = GenerateRequestForReport();
            // Uses the default Json.NET settings, which are the same as the explicit
            // Formatting.None and NullValueHandling.Include used for the report cache key. The two
            // keys therefore match for the same request.
            _lastJsonKeyOfThisRA = JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// UGD data is enough in any mode. ForceVGD and ForceGold need their own source, and both
        /// Prefer modes accept either source. For example, ForceGold with only VGD data returns
        /// false, while PreferGold with the same data returns true.
        /// </summary>
        private bool CheckIfRaReportIsAvailable()
        {
            if(_selectedRiskAssessmentData.HasUgdDataAvailable)
            {
                return true;
            }

            if ((_usedVgdOption.Equals(VgdOption.ForceVGD) && _selectedRiskAssessmentData.HasVgdDataAvailable) ||
                (_usedVgdOption.Equals(VgdOption.ForceGold) && _selectedRiskAssessmentData.HasGoldDataAvailable))
            {
                return true;
            }

            if (_usedVgdOption.Equals(VgdOption.PreferVGD) || _usedVgdOption.Equals(VgdOption.PreferGold))
            {
                if(_selectedRiskAssessmentData.HasVgdDataAvailable || _selectedRiskAssessmentData.HasGoldDataAvailable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When the screen is locked, unlocking needs internet access and edit rights, and the
        /// volatility dial opens only if neither lock holds it. When the screen is unlocked, it
        /// first tries to save, and the screen locks whatever the save result.
        /// IsRiskAssessmentEdited takes the old IsLock value, so unlocking marks the record as
        /// edited and locking clears the flag. Because this happens after the save, the save still
        /// sees the flag as true.
        /// </summary>
        private async Task ExecuteLockScreenCommandAsync()
        {
            if (IsLock)
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.RACantBeEditedInOfflineMode, CommonRes.OK);
                    return;
                }

                if (!_isUserCanChangeData)
                {
                    await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.RiskAssessmentEditNotAllowed);
                    return;
                }
                IsUserCanChangeVolatilityValue = !IsVolatilityLockByPhysicalState && !IsVolatilityLockByTaskExtraLogic;
            }
            else
            {
                await ExecuteSaveRiskAssessmentCommandAsync();
            }
            IsRiskAssessmentEdited = IsLock;
            IsLock = !IsLock;
        }

        /// <summary>
        /// A folder that is not read-only is always editable. A read-only folder needs the
        /// AllowNotOwnerToChangeReadOnlyCollection privilege in the given list.
        /// </summary>
        private bool IsCanUserCanChangeRa(Folder folder, IEnumerable<int> privileges)
        {
            if (!folder.IsReadOnly)
            {
                return true;
            }

            return privileges.Contains((int)SystemPrivilege.AllowNotOwnerToChangeReadOnlyCollection);
        }
        #endregion

        #region Initial Recalculation methods

        #region InitializeCalculationManagerAsync
        /// <summary>
        /// When domain info is null, _usedVgdOption and _usedCalculationType keep their enum
        /// defaults.
        /// </summary>
        private async Task InitilizeCalculationManagerAsync()
        {
            // If no init data comes back, _initdata stays null and FillBarrels leaves every dial
            // empty.
            var initData = await _raManager.GetRiskAssessmentInitData();
            if (initData != null)
            {
                _initdata = initData;
                _calculationManager.Initialize(initData);
            }

            var domainInfo = await _raManager.GetRiskAssessmentDomainInfo();
            if (domainInfo != null)
            {
                _usedVgdOption = GetVgdOption(domainInfo.DataUsageMode);
                // Only CalculationLogic 0 selects Obmevan. Every other value selects User_Defined.
                _usedCalculationType = domainInfo.CalculationLogic == 0 ? RiskAssessmentCalculationTypeEnum.Obmevan : RiskAssessmentCalculationTypeEnum.User_Defined;
            }
        }

        /// <summary>
        /// 0 selects ForceGold, 1 ForceVGD, 2 PreferVGD and 3 PreferGold. Any other number falls
        /// back to ForceGold, the same as 0.
        /// </summary>
        private static VgdOption GetVgdOption(int dataUsageMode)
        {
            switch (dataUsageMode)
            {
                case 0:
                    return VgdOption.ForceGold;
                case 1:
                    return VgdOption.ForceVGD;
                case 2:
                    return VgdOption.PreferVGD;
                case 3:
                    return VgdOption.PreferGold;
                default:
                    return VgdOption.ForceGold;
            }
        }
        #endregion
        #region FillBarrels
        /// <summary>
        /// Each dial gets its item list and the index of the record's stored value; vdValue and
        /// scaleValue pick the state-specific barrels. DustinessText and VolatilityText are both
        /// set from the same selected item whatever the state, and the state decides later which
        /// one is used.
        /// </summary>
        private void FillBarrels(RiskAssessmentData data, RiskAssessmentCalculationManagerInitData initData, StateOfMatter stateOfMatter, string vdValue, string scaleValue)
        {
            if (initData != null)
            {
                Volatilities = GetBarrelValues(stateOfMatter == StateOfMatter.Solid ? data.Dustiness : data.Volatility, initData.Barrels[vdValue],
                out var volatilitiesIndex);
                VolatilityIndex = volatilitiesIndex;
                Scales = GetBarrelValues(data.ScaleOfUse, initData.Barrels[scaleValue], out var scaleIndex);
                ScaleIndex = scaleIndex;
                FrequencyOfUseDaily = GetBarrelValues(data.FrequencyOfUseDaily, initData.Barrels["Scale of use days"],
                out var daysIndex);
                FrequencyOfUseDailyIndex = daysIndex;
                FrequencyOfUseHour = GetBarrelValues(data.FrequencyOfUseHour, initData.Barrels["Scale of use hours"],
                    out var hourIndex);
                FrequencyOfUseHourIndex = hourIndex;


                _selectedRiskAssessmentData.DustinessText = Volatilities[VolatilityIndex].Text;
                _selectedRiskAssessmentData.VolatilityText = Volatilities[VolatilityIndex].Text;
                _selectedRiskAssessmentData.ScaleOfUseText = Scales[ScaleIndex].Text;
                _selectedRiskAssessmentData.FrequencyOfUseDailyText = FrequencyOfUseDaily[FrequencyOfUseDailyIndex].Text;
                _selectedRiskAssessmentData.FrequencyOfUseHourText = FrequencyOfUseHour[FrequencyOfUseHourIndex].Text;
            }
        }

        /// <summary>
        /// Items are taken in the barrel's enumeration order, and the first one whose DatabaseValue
        /// equals currentValue gives the index. For example, with database values 1, 2 and 3 and a
        /// current value of 3, the index is 2; with a current value of 7 it stays 0. An empty
        /// barrel returns an empty list with an index of 0.
        /// </summary>
        private List<BarrelValueModel> GetBarrelValues(int currentValue, Barrel barrel, out int selectedIndex)
        {
            selectedIndex = 0;
            var models = barrel.Values.Values.ToList();
            var selectedValue =
                models.FirstOrDefault(i => i.DatabaseValue.Equals(currentValue));
            if (selectedValue != null)
            {
                selectedIndex = models.FindIndex(i => i.Equals(selectedValue));
            }
            return Mapper.Map<List<BarrelValueModel>>(models);
        }
        #endregion
        #region UpdateSelectedRiskAssessmentAsync
        /// <summary>
        /// Copies the ratings, physical state and PPE images from the result into the record. The
        /// bound ratings are set on the main thread because this can run on a pool thread started
        /// by Task.Run. If the state has changed, the dials are rebuilt and
        /// ApplyRiskAssessmentDataAsync calculates again. That second run finds matching states, so
        /// it ends there.
        /// </summary>
        private async Task UpdateSelectedRiskAssessmentAsync(RiskAssessmentCalculatedData calculatedData)
        {
            _selectedRiskAssessmentData.RiskRating = calculatedData.RiskRating;
            _selectedRiskAssessmentData.HazardRating = calculatedData.HazardRating;
            _selectedRiskAssessmentData.PhysicalState = calculatedData.PhysicalState;
            _selectedRiskAssessmentData.PPEImagesIds = calculatedData.PPEImages;
            var state = GetStateOfMatter(_selectedRiskAssessmentData.PhysicalState);
            // A state other than liquid never has a boiling-point lock, so volatility is made
            // editable again unless the screen or a task lock prevents it.
            if (state != StateOfMatter.Liquid)
            {
                IsVolatilityLockByPhysicalState = false;
                IsUserCanChangeVolatilityValue = !IsLock && !IsVolatilityLockByTaskExtraLogic;
            }

            if (_stateOfMatter.Equals(state))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    HazardRating = calculatedData.HazardRating;
                    RiskRating = calculatedData.RiskRating;
                });
                Console.WriteLine($"HazardRating: {HazardRating}, RiskRating:{RiskRating}");
            }
            else
            {
                //we need manually set Volativity, cuz database contains reminder from an old save, not data of new state
                if (state == StateOfMatter.Liquid)
                {
                    _selectedRiskAssessmentData.Volatility = 2;
                    // FillBarrels is given the new state explicitly because _stateOfMatter still
                    // holds the old state until ApplyRiskAssessmentDataAsync reads PhysicalState.
                    FillBarrels(_selectedRiskAssessmentData, _initdata, state, "Volatility", "Scale (Liquid)");
                }

                await ApplyRiskAssessmentDataAsync();
            }
        }

        private StateOfMatter GetStateOfMatter(string value)
        {
            // Matches the string against the StateOfMatter descriptions, with Gas passed as the
            // second argument.
            var state = EnumUtils.GetValueFromDescription(value, StateOfMatter.Gas);
            return state;
        }
        #endregion

        #endregion

        #region Initial methods
        /// <summary>
        /// Each get builds a new command object around the handler.
        /// </summary>
        public ICommand OpenSettingsPageCommand => SingleExecutionCommand.FromFunc(ExecuteOpenSettingsPageCommandAsync);

        public ICommand OpenReportCommand => SingleExecutionCommand.FromFunc(OpenReportCommandAsync);

        public ICommand OpenMiniReportCommand => SingleExecutionCommand.FromFunc(ExecuteOpenMiniReportCommand);

        public ICommand TapOnLockLayoutCommand => SingleExecutionCommand.FromFunc(ExecuteTapOnLockLayoutCommandAsync);
        
        public ICommand OpenHelpPageCommand => SingleExecutionCommand.FromFunc(ExecuteOpenHelpPageCommandAsync);

        public ICommand OpenCobraControlsPageCommand => SingleExecutionCommand.FromFunc(ExecuteOpenCobraControlsPageCommandAsync);

        public ICommand OpenCobraTasksPageCommand => SingleExecutionCommand.FromFunc(ExecuteOpenCobraTasksPageCommandAsync);

        /// <summary>
        /// The folder row opens the folders that hold this chemical.
        /// </summary>
        public ICommand OpenFoldersPageCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PushPageModel<ChemicalFoldersPageModel>(
            new Material { MaterialId = _selectedRiskAssessmentData.MaterialId ?? 0, Name = _selectedRiskAssessmentData.ChemicalName }));

        public ICommand SaveRiskAssessmentCommand => SingleExecutionCommand.FromFunc(ExecuteSaveRiskAssessmentCommandAsync);

        public ICommand SaveRiskAssessmentWhenBackCommand => SingleExecutionCommand.FromFunc(ExecuteSaveRiskAssessmentWhenBackCommandAsync);

        public ICommand LockScreenCommand => SingleExecutionCommand.FromFunc(ExecuteLockScreenCommandAsync);

        /// <summary>
        /// A plain Command, unlike the navigation commands above, so repeated taps each start their
        /// own recalculation.
        /// </summary>
        public ICommand ProcessTemperatureChangeCommand => new Command(async () => await ExecuteProcessTemperatureChangeCommand());


        private async Task ExecuteOpenSettingsPageCommandAsync()
        {
            Logger.Trace("Open Settings Page clicked");
            ShowLoading("Opening...");
            await CoreMethods.PushPageModel<SettingsPageModel>(null, false, false);
            HideLoading();
        }

        private async Task ExecuteOpenHelpPageCommandAsync()
        {
            Logger.Trace("Help button clicked");
            ShowLoading("Opening...");
            await CoreMethods.PushPageModel<HelpPageModel>(null, true, false);
            HideLoading();
        }

        /// <summary>
        /// The controls page needs an unlocked screen. It receives the record together with the
        /// preloaded control list.
        /// </summary>
        private async Task ExecuteOpenCobraControlsPageCommandAsync()
        {
            if (IsLock)
            {
                await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.EditRiskAssessmentLock);
                return;
            }
            await CoreMethods.PushPageModel<CobraControlsPageModel>(new Tuple<RiskAssessmentData, List<Control>>(_selectedRiskAssessmentData, _controlsList), true, false);
        }

        /// <summary>
        /// The tasks page needs an unlocked screen. Task choices come back through TaskChangeEvent
        /// on the record.
        /// </summary>
        private async Task ExecuteOpenCobraTasksPageCommandAsync()
        {
            if (IsLock)
            {
                await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.EditRiskAssessmentLock);
                return;
            }

            await CoreMethods.PushPageModel<CobraTasksPageModel>(new Tuple<RiskAssessmentData, List<NewTask>>(_selectedRiskAssessmentData, _tasksList), true, false);
        }

        /// <summary>
        /// Fresh settings are read here, so the document matches the current country, language and
        /// format rather than those loaded at Init.
        /// </summary>
        private async Task ExecuteOpenMiniReportCommand()
        {
            var settings = await _settingsManager.GetSdsSettingsAsync();

            // MaterialId is checked here because the button is enabled only when MsdsId has a
            // value, and that does not guarantee a MaterialId.
            if (!_selectedRiskAssessmentData.MaterialId.HasValue)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocument, CommonRes.OK);
                return;
            }

            ShowLoading("Downloading document...");
            var docResult = await _chemicalManager.GetCorrectDocumentAsync(_selectedRiskAssessmentData.MaterialId.Value, _selectedRiskAssessmentData.FolderId, settings.Country.Id, settings.Language.Id, settings.MsdsFormat.Id, false, true, Mode.MaterialByMaterialIdWithSdsFormat);
            // The alert is shown before HideLoading, and the second null check then stops the
            // method.
            if (docResult.Item1 == null)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocument, CommonRes.OK);
            }
            HideLoading();
            if (docResult.Item1 == null) return;

            var url = docResult.Item1.ExternalUrl;
            // An empty or invalid URL shows the message returned as Item2 instead of opening a web
            // view.
            if (string.IsNullOrEmpty(url) || !CheckURLValid(url))
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, docResult.Item2, CommonRes.OK);
                return;
            }
            await CoreMethods.PushPageModel<WebViewPageModel>(url);
        }

        /// <summary>
        /// The serialized request is the cache key, so a cached report is reused only when every
        /// field in the request is unchanged. On a cache miss with internet access, the report is
        /// downloaded, stored under the key and shown. An empty download hides the loader and shows
        /// nothing. Offline with no cached copy, an alert is shown instead.
        /// </summary>
        private async Task OpenReportCommandAsync()
        {
            if (!IsUserCanGetRAReport)
            {
                await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.RiskAssessmentReportCanNotGenerated);
                return;
            }

            ShowLoading("Downloading report...");
            var request = GenerateRequestForReport();
            var key = JsonConvert.SerializeObject(request, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });
            var bytes = await _localStorage.GetRiskReportAsync(key);
            if (bytes != null && bytes.Length > 0)
            {
                await CoreMethods.PushPageModel<WebViewPageModel>(bytes);
                HideLoading();
            }
            else
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    bytes = await _raManager.GetReport(request);
                    HideLoading();
                    if (bytes != null && bytes.Length > 0)
                    {
                        await _localStorage.SaveRiskReportAsync(key, bytes);
                        await CoreMethods.PushPageModel<WebViewPageModel>(bytes);
                    }
                }
                else
                {
                    HideLoading();
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.IConnectionShouldBeEstablished, CommonRes.OK);
                }
            }
        }

        /// <summary>
        /// Builds a snapshot of the record, the settings and the last calculation. Json.NET writes
        /// properties in their declaration order, not in the order they are assigned here, so the
        /// key depends only on the values. Dustiness text is sent for solids and volatility text
        /// for every other state.
        /// </summary>
        public RiskAssessmentReportRequest GenerateRequestForReport()
        {
            var request = new RiskAssessmentReportRequest
            {
                CalculationLogic = (int)_usedCalculationType,
                RiskRating = _selectedRiskAssessmentData.RiskRating,
                HazardRating = _selectedRiskAssessmentData.HazardRating,
                OperatingTemperature = _selectedRiskAssessmentData.OperatingTemperature,
            };

            request.DustinessOrVolatility = _stateOfMatter == StateOfMatter.Solid ? _selectedRiskAssessmentData.DustinessText : _selectedRiskAssessmentData.VolatilityText;
            request.ScaleOfUse = _selectedRiskAssessmentData.ScaleOfUseText;
            request.FrequencyOfUseDaily = _selectedRiskAssessmentData.FrequencyOfUseDailyText;
            request.FrequencyOfUseHour = _selectedRiskAssessmentData.FrequencyOfUseHourText;
            request.PhysicalState = _selectedRiskAssessmentData.State;

            request.CwNumber = _selectedRiskAssessmentData.CwNumber;
            request.HasUgd = _selectedRiskAssessmentData.HasUgd;
            request.HasVgd = _selectedRiskAssessmentData.HasVgd;
            request.MsdsId = _selectedRiskAssessmentData.MsdsId;
            request.DomesticUse = _selectedRiskAssessmentData.DomesticUse.GetValueOrDefault();

            request.ApprovedBy = _selectedRiskAssessmentData.ApprovedBy;
            request.AssessedBy = _selectedRiskAssessmentData.AssessedBy;

            request.AssessmentDate = _selectedRiskAssessmentData.AssessmentDate;
            request.ReAssessmentDate = _selectedRiskAssessmentData.ReAssessmentDate;

            request.JobName = _selectedRiskAssessmentData.JobName;
            request.TaskChemicalId = _selectedRiskAssessmentData.Id;
            // A missing task name falls back to the resource text, so the key and report always
            // carry a name.
            request.TaskName = _selectedRiskAssessmentData.TaskName ?? SmartSuiteRes.NotDefinedTaskName;
            request.Training = _selectedRiskAssessmentData.Training;

            request.FolderId = (int?)_selectedRiskAssessmentData.FolderId;
            request.FolderName = _selectedRiskAssessmentData.FolderName;


            request.PersonAtRisk = _selectedRiskAssessmentData.PersonsAtRisk?.Select(x => x.PotentiallyAtRisk).ToList();
            request.PPEImagesIds = _selectedRiskAssessmentData.PPEImagesIds;
            request.OperatingProcedure = _selectedRiskAssessmentData.OperatingProcedure;
            request.AdoptedControl = TakeAdoptedControl();
            request.PersonsExposed = _selectedRiskAssessmentData.PersonsExposed;
            request.RiskCodes = _selectedRiskAssessmentData.RiskCodes;
            request.Code = _selectedRiskAssessmentData.Code;
            request.BoilingPoint = _selectedRiskAssessmentData.BoilingPoint;
            request.MeltingPoint = _selectedRiskAssessmentData.MeltingPoint;
            request.AtmosphericPreassure = _selectedRiskAssessmentData.AtmosphericPreassure;
            request.DangerousGoodsClass = _selectedRiskAssessmentData.DangerousGoodsClass;
            request.DangerousGoodsSubRisk1 = _selectedRiskAssessmentData.DangerousGoodsSubRisk1;
            request.DangerousGoodsSubRisk2 = _selectedRiskAssessmentData.DangerousGoodsSubRisk2;
            request.PackagingGroup = _selectedRiskAssessmentData.PackagingGroup;
            // These stay null while _settings is unset, for example when the method is called
            // before Init has loaded the settings.
            request.CountryId = _settings?.Country?.Id;
            request.LanguageId = _settings?.Language?.Id;
            request.MsdsFormatId = _settings?.MsdsFormat?.Id;
            request.AdoptedControlLevel = _lastRiskAssessmentCalculatedData.AdoptedControlLevel;
            request.RespiratoryProtection = _lastRiskAssessmentCalculatedData?.RespiratoryProtection;
            return request;
        }

        /// <summary>
        /// With no selected controls, the adopted control is the predefined control whose Level
        /// equals the risk rating. That gives an empty string when there is no rating, and null
        /// when no level matches. Otherwise the names of the selected controls are joined in
        /// _controlsList order. For example, selected IDs 4 and 9 give "NameOf4,NameOf9".
        /// </summary>
        private string TakeAdoptedControl()
        {
            if (_selectedRiskAssessmentData.Controls == null || _selectedRiskAssessmentData.Controls.Count == 0)
            {
                if (!_selectedRiskAssessmentData.RiskRating.HasValue)
                {
                    return string.Empty;
                }
                var control = _controlsList.Where(x => x.ControlType == ControlType.Predefined).FirstOrDefault(x => x.Level == _selectedRiskAssessmentData.RiskRating.Value);
                return control?.Name;
            }

            var splitter = ",";
            var names = _controlsList?.Where(x => _selectedRiskAssessmentData.Controls.Contains(x.Id)).Select(x => x.Name);
            return String.Join(splitter, names);
        }

        /// <summary>
        /// The physical lock is computed first because the visibility check takes it as an input.
        /// </summary>
        private void VolatilityLockVisibleUpdate()
        {
            IsVolatilityLockByPhysicalState = VolatilityPhysicalLock(_stateOfMatter, _selectedRiskAssessmentData);
            IsLockVolatilityVisible = IsVolatilityLockVisible(_stateOfMatter, _selectedRiskAssessmentData, IsVolatilityLockByPhysicalState, IsVolatilityLockByTaskExtraLogic);
        }

        /// <summary>
        /// The lock icon shows for a liquid or gas with a known boiling point, or whenever either
        /// lock is active. For example, a gas with a boiling point shows the icon even though it is
        /// not physically locked.
        /// </summary>
        private static bool IsVolatilityLockVisible(StateOfMatter state, RiskAssessmentData data, bool isPhysicalStateLockUsed, bool isTaskLockUsed)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.BoilingPoint.HasValue)
            {
                if (state == StateOfMatter.Liquid || state == StateOfMatter.Gas)
                {
                    return true;
                }
            }

            if (isPhysicalStateLockUsed)
            {
                return true;
            }

            if (isTaskLockUsed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a liquid with a known boiling point is locked by its physical state; solids and
        /// gases never are.
        /// </summary>
        private static bool VolatilityPhysicalLock(StateOfMatter state, RiskAssessmentData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (state == StateOfMatter.Liquid)
            {
                return data.BoilingPoint.HasValue;
            }

            return false;
        }

        /// <summary>
        /// This can only close the dial, never open it. If editing is already off, nothing changes,
        /// and if it is on, it stays on only while neither lock applies.
        /// </summary>
        private void VolatilityLockLogic()
        {
            var lockVolatility = !IsVolatilityLockByPhysicalState && !IsVolatilityLockByTaskExtraLogic;
            if (IsUserCanChangeVolatilityValue)
            {
                //Action do Lock changes
                IsUserCanChangeVolatilityValue = lockVolatility;
            }
        }

        /// <summary>
        /// The task lock is checked first, so its message wins when both locks apply.
        /// </summary>
        private async Task<bool> ValidateUserUnlockAttempt()
        {
            if (IsVolatilityLockByTaskExtraLogic)
            {
                await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.VolatilityUnlockTaskExtraLogic);
                return false;
            }

            if (IsVolatilityLockByPhysicalState)
            {
                await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.VolatilityUnlockPhysical);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Stores or clears the chosen task on the record. With no extra logic, every task lock is
        /// reset. Barrel values, a control and PPE images are then applied according to the event's
        /// flags, and a control is added only if it is not already in the list. A recalculation
        /// runs only when extra logic is used.
        /// </summary>
        private async void TaskExtraLogicChangeEventCallBack(object sender, TaskExtraLogicEventArgs e)
        {
            if (e.IsTaskUsed)
            {
                _selectedRiskAssessmentData.TaskId = e.Task.Id;
                _selectedRiskAssessmentData.TaskName = e.Task.Name;
            }
            else
            {
                _selectedRiskAssessmentData.TaskId = null;
                _selectedRiskAssessmentData.TaskName = null;
            }

            if (!e.IsExtraLogicUsed)
            {
                ResetAllExtraLogicBarrelsLock();
            }

            if (e.IsBarrelsExtraLogicUsed)
            {
                ApplyExtraLogicForEachBarrels(e.Task.ExtraLogic.Barrels);
            }

            if(e.IsControlsExtraLogicUsed && !_selectedRiskAssessmentData.Controls.Contains(e.Task.ExtraLogic.ControlId))
            {
                _selectedRiskAssessmentData.Controls.Add(e.Task.ExtraLogic.ControlId);
            }

            if (e.IsPpeImagesLogicUsed)
            {
                _selectedRiskAssessmentData.PPEImagesFromTaskExtraLogic = e.Task.ExtraLogic.PpeImageIds;
            }

            if (e.IsExtraLogicUsed)
            {
                await RecalculateRiskAndHazardRatingsAsync();
            }
        }

        private void ApplyExtraLogicForEachBarrels(List<BarrelEntity> barrelEntities)
        {
            barrelEntities.ForEach(ApplyExtraLogicForBarrel);
        }

        /// <summary>
        /// Only an entry that matches both the current state and its barrel name is applied, so a
        /// volatility entry is ignored for a solid. The lookup compares each Text with the
        /// lowercased value, so it matches only a lowercase Text in the list. GetBarrelValues is
        /// called here only for the index, and its list is discarded.
        /// </summary>
        private void ApplyExtraLogicForBarrel(BarrelEntity barrelEntity)
        {
            foreach (var data in barrelEntity.Data)
            {
                if (barrelEntity.State == BarrelState.Dustiness && _stateOfMatter == StateOfMatter.Solid && data.BarrelName.ToLowerInvariant() == "dustiness")
                {
                    var barrelVolatilityModel = Volatilities.FirstOrDefault(x => x.Text == data.BarrelValue.ToLowerInvariant());
                    _selectedRiskAssessmentData.Dustiness =  barrelVolatilityModel.DatabaseValue;
                    GetBarrelValues(_selectedRiskAssessmentData.Dustiness, _initdata.Barrels["Dustiness"], out var volatilitiesIndex);
                    VolatilityIndex = volatilitiesIndex;
                    // The entry's own Lock flag decides whether the task now holds the dial. The
                    // two calls after it refresh the icon and close editing if needed.
                    IsVolatilityLockByTaskExtraLogic = data.Lock;
                    VolatilityLockVisibleUpdate();
                    VolatilityLockLogic();
                    
                }
                if (barrelEntity.State == BarrelState.Volatility && _stateOfMatter != StateOfMatter.Solid && data.BarrelName.ToLowerInvariant() == "volatility")
                {
                    var barrelVolatilityModel = Volatilities.FirstOrDefault(x => x.Text == data.BarrelValue.ToLowerInvariant());
                    _selectedRiskAssessmentData.Volatility = barrelVolatilityModel.DatabaseValue;
                    GetBarrelValues(_selectedRiskAssessmentData.Volatility, _initdata.Barrels["Volatility"], out var volatilitiesIndex);
                    VolatilityIndex = volatilitiesIndex;
                    IsVolatilityLockByTaskExtraLogic = data.Lock;
                    VolatilityLockVisibleUpdate();
                    VolatilityLockLogic();
                }
            }
        }

        /// <summary>
        /// The three unused barrel locks are cleared along with volatility. Only the icon is
        /// refreshed, so a dial closed by a task stays read-only until the user reopens it.
        /// </summary>
        private void ResetAllExtraLogicBarrelsLock()
        {
            IsVolatilityLockByTaskExtraLogic = false;
            IsScaleLockByTaskExtraLogic = false;
            IsFrequencyOfDayByTaskExtraLogic = false;
            IsFrequencyOfHourLockByTaskExtraLogic = false;
            VolatilityLockVisibleUpdate();
        }

        /// <summary>
        /// Raised by the record when a change elsewhere, such as on the controls page, needs new
        /// ratings.
        /// </summary>
        private async void RequiresRecalculationRisksEventCallBack(object sender, EventArgs e)
        {
            await RecalculateRiskAndHazardRatingsAsync();
        }

        private async Task ExecuteTapOnLockLayoutCommandAsync()
        {
            await ShowNotificationAsync(CommonRes.Alert, SmartSuiteRes.LockRiskAssessment_Info);
        }

        private async Task ExecuteProcessTemperatureChangeCommand()
        {
            // The bound temperature is copied into the record before the calculation reads it.
            _selectedRiskAssessmentData.OperatingTemperature = OperationTemperature;
            Console.WriteLine($"OperatingTemperature: {OperationTemperature}");
            await Task.Run(RecalculateRiskAndHazardRatingsAsync);
        }

        /// <summary>
        /// The input is built from the record at the moment the task runs. The result is kept for
        /// report requests and then applied to the record and the bound ratings.
        /// </summary>
        private async Task RecalculateRiskAndHazardRatingsAsync()
        {
            _lastRiskAssessmentCalculatedData = await Task.Factory.StartNew(() =>
            {
                var dataForCalculation = new RiskAssessmentForCalculationData
                {
                    CalculationType = _usedCalculationType,
                    DataUsageMode = _usedVgdOption,
                    OperatingTemperature = _selectedRiskAssessmentData.OperatingTemperature,
                    Volatility = _selectedRiskAssessmentData.Volatility,
                    Dustiness = _selectedRiskAssessmentData.Dustiness,
                    ScaleOfUse = _selectedRiskAssessmentData.ScaleOfUse,
                    FrequencyOfUseDaysBarrel = _selectedRiskAssessmentData.FrequencyOfUseDaily,
                    FrequencyOfUseHoursBarrel = _selectedRiskAssessmentData.FrequencyOfUseHour,

                    DustinessText = _selectedRiskAssessmentData.DustinessText,
                    ScaleOfUseText = _selectedRiskAssessmentData.ScaleOfUseText,
                    VolatilityText = _selectedRiskAssessmentData.VolatilityText,

                    Controls = _selectedRiskAssessmentData.Controls,
                    TaskPPEImages = _selectedRiskAssessmentData.PPEImagesFromTaskExtraLogic,

                    State = _selectedRiskAssessmentData.State,
                    BoilingPoint = _selectedRiskAssessmentData.BoilingPoint,
                    MeltingPoint = _selectedRiskAssessmentData.MeltingPoint,
                    DomesticUse = _selectedRiskAssessmentData.DomesticUse,
                    HasGoldDataAvailable = _selectedRiskAssessmentData.HasGoldDataAvailable,
                    HasUgdDataAvailable = _selectedRiskAssessmentData.HasUgdDataAvailable,
                    HasVgdDataAvailable = _selectedRiskAssessmentData.HasVgdDataAvailable,
                    HazardCodes = _selectedRiskAssessmentData.HazardCodes,
                    RiskCodes = _selectedRiskAssessmentData.RiskCodes,
                    MsdsId = _selectedRiskAssessmentData.MsdsId,
                    PPEImages = _selectedRiskAssessmentData.PPEImagesIds
                };

                var resultData = _calculationManager.Calculate(dataForCalculation);
                return resultData;
            });
            await UpdateSelectedRiskAssessmentAsync(_lastRiskAssessmentCalculatedData);
        }

        /// <summary>
        /// Saves first. Once any save in this page's lifetime has succeeded, the page pops with a
        /// freshly loaded record so that the parent can refresh.
        /// </summary>
        private async Task ExecuteSaveRiskAssessmentWhenBackCommandAsync()
        {
            await ExecuteSaveRiskAssessmentCommandAsync();

            if (_needUpdateParentPageModel)
            {
                var riskAssessmentData = await _raManager.GetRiskAssessmentDataById(_selectedRiskAssessmentData.TableId);
                await CoreMethods.PopPageModel(riskAssessmentData);
            }
            else
            {
                await CoreMethods.PopPageModel();
            }
        }

        /// <summary>
        /// Returns false without saving when nothing is edited, when offline, when the user
        /// declines or when the server returns a value below 1. Only one of dustiness or volatility
        /// is sent, chosen by the current state. Id must have a value because .Value is read.
        /// </summary>
        private async Task<bool> ExecuteSaveRiskAssessmentCommandAsync()
        {
            if (!IsRiskAssessmentEdited)
            {
                return false;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.RiskAssessmentReportCanNotGenerated, CommonRes.OK);
                return false;
            }

            var nextAction = await CoreMethods.DisplayAlert("Info",
                                                            "Would you like to save risk assessment?",
                                                            "Yes",
                                                            "No");
            if (!nextAction)
            {
                return false;
            }

            Logger.Info($"Save risk assessment '{_selectedRiskAssessmentData}");
            var saveRiskAssessmentRequest = new SaveRiskAssessmentRequest
            {
                Task = (int?)_selectedRiskAssessmentData.TaskId,
                RiskRating = _selectedRiskAssessmentData.RiskRating,
                HazardRating = _selectedRiskAssessmentData.HazardRating,
                Controls = _selectedRiskAssessmentData.Controls,
                Id = _selectedRiskAssessmentData.Id.Value,
                Dustiness = _stateOfMatter == StateOfMatter.Solid ? _selectedRiskAssessmentData.Dustiness.ToString() : null,
                Volatility = _stateOfMatter != StateOfMatter.Solid ? _selectedRiskAssessmentData.Volatility.ToString() : null,
                FolderId = (int)_selectedRiskAssessmentData.FolderId,
                ScaleOfUse = _selectedRiskAssessmentData.ScaleOfUse.ToString(),
                OperatingTemperature = _selectedRiskAssessmentData.OperatingTemperature,
                FrequencyOfUseInDays = _selectedRiskAssessmentData.FrequencyOfUseDaily.ToString(),
                FrequencyOfUseInHours = _selectedRiskAssessmentData.FrequencyOfUseHour.ToString(),
                MaterialState = _selectedRiskAssessmentData.State,
                PPEImages = _selectedRiskAssessmentData.PPEImagesIds,
                MaterialId = _selectedRiskAssessmentData.MaterialId,
                MsdsId = _selectedRiskAssessmentData.MsdsId,
                MsdsDate = _selectedRiskAssessmentData.MaterialMsdsDate.HasValue ? DateTime.SpecifyKind(_selectedRiskAssessmentData.MaterialMsdsDate.Value, DateTimeKind.Utc) : (DateTime?)null
            };

            var response = await _raManager.SaveRiskAssessment(saveRiskAssessmentRequest, _selectedRiskAssessmentData);

            if (response < 1)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.SaveRiskAssessmentError, "OK");
                return false;
            }

            // If the saved inputs give a different report key from the one taken at Init, the
            // report cached under the old key is removed from local storage.
            var raKey = JsonConvert.SerializeObject(GenerateRequestForReport());
            if (!_lastJsonKeyOfThisRA.Equals(raKey))
            {
                await _localStorage.RemoveObjectFomLocalStorageByKey(_lastJsonKeyOfThisRA);
            }

            _needUpdateParentPageModel = true;
            return true;
        }

        /// <summary>
        /// The toggle happens only when no physical or task lock applies; otherwise the user sees
        /// the reason for the lock.
        /// </summary>
        private async void ExecuteVolatilityBarrelLockClickCommand()
        {
            if (await ValidateUserUnlockAttempt())
            {
                IsUserCanChangeVolatilityValue = !IsUserCanChangeVolatilityValue;
            }
        }
        #endregion

        #region Properties
        public string ChemicalName
        {
            get => _chemicalName;
            set
            {
                if (string.Equals(_chemicalName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _chemicalName = value;
                RaisePropertyChanged();
            }
        }

        public Folder Folder
        {
            get => _folder;
            set
            {
                if (Equals(_folder, value))
                {
                    return;
                }

                _folder = value;
                RaisePropertyChanged();
            }
        }

        public int OperationTemperature
        {
            get => _operationTemperature;
            set
            {
                if (_operationTemperature == value)
                {
                    return;
                }

                _operationTemperature = value;
                RaisePropertyChanged();
            }
        }
        public int? HazardRating
        {
            get => _hazardRating;
            set
            {
                if (Equals(_hazardRating, value))
                {
                    return;
                }

                _hazardRating = value;
                RaisePropertyChanged();
            }
        }

        public int? RiskRating
        {
            get => _riskRating;
            set
            {
                if (Equals(_riskRating, value))
                {
                    return;
                }

                _riskRating = value;
                RaisePropertyChanged();
            }
        }

        public List<BarrelValue> VolatilityDustinessBarrelItems
        {
            get => _volatilityDustinessBarrelItems;
            set
            {
                if (Equals(_volatilityDustinessBarrelItems, value))
                {
                    return;
                }

                _volatilityDustinessBarrelItems = value;
                RaisePropertyChanged();
            }
        }

        public List<BarrelValueModel> Volatilities
        {
            get => _volatilities;
            set
            {
                if (Equals(_volatilities, value))
                {
                    return;
                }

                _volatilities = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// The selected position on the dustiness or volatility dial. The barrel command reads
        /// Volatilities at this index, so it must stay within the list.
        /// </summary>
        public int VolatilityIndex
        {
            get => _volatilityIndex;
            set
            {
                if (_volatilityIndex == value)
                {
                    return;
                }

                _volatilityIndex = value;
                RaisePropertyChanged();
            }
        }

        public List<BarrelValueModel> Scales
        {
            get => _scales;
            set
            {
                if (Equals(_scales, value))
                {
                    return;
                }

                _scales = value;
                RaisePropertyChanged();
            }
        }
        public int ScaleIndex
        {
            get => _scaleIndex;
            set
            {
                if (_scaleIndex == value)
                {
                    return;
                }

                _scaleIndex = value;
                RaisePropertyChanged();
            }
        }

        public List<BarrelValueModel> FrequencyOfUseDaily
        {
            get => _frequencyOfUseDaily;
            set
            {
                if (Equals(_frequencyOfUseDaily, value))
                {
                    return;
                }

                _frequencyOfUseDaily = value;
                RaisePropertyChanged();
            }
        }

        public int FrequencyOfUseDailyIndex
        {
            get => _frequencyOfUseDailyIndex;
            set
            {
                if (_frequencyOfUseDailyIndex == value)
                {
                    return;
                }

                _frequencyOfUseDailyIndex = value;
                RaisePropertyChanged();
            }
        }

        public List<BarrelValueModel> FrequencyOfUseHour
        {
            get => _frequencyOfUseHour;
            set
            {
                if (Equals(_frequencyOfUseHour, value))
                {
                    return;
                }

                _frequencyOfUseHour = value;
                RaisePropertyChanged();
            }
        }

        public int FrequencyOfUseHourIndex
        {
            get => _frequencyOfUseHourIndex;
            set
            {
                if (_frequencyOfUseHourIndex == value)
                {
                    return;
                }

                _frequencyOfUseHourIndex = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set when the screen is unlocked and cleared when it is locked.
        /// ExecuteSaveRiskAssessmentCommandAsync does nothing while it is false.
        /// </summary>
        public bool IsRiskAssessmentEdited
        {
            get => _isRiskAssessmentEdited;
            set
            {
                if (_isRiskAssessmentEdited == value)
                {
                    return;
                }

                _isRiskAssessmentEdited = value;
                RaisePropertyChanged();

            }
        }

        /// <summary>
        /// True means the screen is read-only. The controls and tasks pages and the volatility dial
        /// all check it before allowing edits.
        /// </summary>
        public bool IsLock
        {
            get => _isLock;
            set
            {
                if (_isLock == value)
                {
                    return;
                }

                _isLock = value;
                RaisePropertyChanged();
            }
        }

        public bool IsUserCanGetRAReport
        {
            get => _isUserCanGetRAReport;
            set
            {
                if (_isUserCanGetRAReport == value)
                {
                    return;
                }

                _isUserCanGetRAReport = value;
                RaisePropertyChanged();
            }
        }

        public bool IsUserCanGetMiniReport
        {
            get => _isUserCanGetMiniReport;
            set
            {
                if (_isUserCanGetMiniReport == value)
                {
                    return;
                }

                _isUserCanGetMiniReport = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLockVolatilityVisible
        {
            get { return _isLockVolatilityVisible; }
            set
            {
                if (_isLockVolatilityVisible == value)
                {
                    return;
                }

                _isLockVolatilityVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Whether the volatility dial can be turned right now. It is combined from the screen
        /// lock, the physical-state lock and the task lock at each place that sets it.
        /// </summary>
        public bool IsUserCanChangeVolatilityValue
        {
            get { return _isUserCanChangeVolatilityValue; }
            set
            {
                if (_isUserCanChangeVolatilityValue == value)
                {
                    return;
                }

                _isUserCanChangeVolatilityValue = value;
                RaisePropertyChanged();
            }
        }

        public bool IsVolatilityLockByPhysicalState
        {
            get { return _isVolatilityLockByPhysicalState; }
            set
            {
                if (_isVolatilityLockByPhysicalState == value)
                {
                    return;
                }

                _isVolatilityLockByPhysicalState = value;
                RaisePropertyChanged();
            }
        }

        public bool IsVolatilityLockByTaskExtraLogic
        {
            get => _isVolatilityLockByTaskExtraLogic;
            set
            {
                if (_isVolatilityLockByTaskExtraLogic == value)
                {
                    return;
                }
                _isVolatilityLockByTaskExtraLogic = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ResetAllExtraLogicBarrelsLock writes this flag and the two below it, but none of the
        /// three enters any lock decision in this class.
        /// </summary>
        [Obsolete("It may be required in the future")]
        public bool IsScaleLockByTaskExtraLogic
        {
            get => _isScaleLockByTaskExtraLogic;
            set
            {
                if (_isScaleLockByTaskExtraLogic == value)
                {
                    return;
                }
                _isScaleLockByTaskExtraLogic = value;
                RaisePropertyChanged();
            }
        }

        [Obsolete("It may be required in the future")]
        public bool IsFrequencyOfHourLockByTaskExtraLogic
        {
            get => _isFrequencyOfHourLockByTaskExtraLogic;
            set
            {
                if (_isFrequencyOfHourLockByTaskExtraLogic == value)
                {
                    return;
                }
                _isFrequencyOfHourLockByTaskExtraLogic = value;
                RaisePropertyChanged();
            }
        }

        [Obsolete("It may be required in the future")]
        public bool IsFrequencyOfDayByTaskExtraLogic
        {
            get => _isFrequencyOfDayByTaskExtraLogic;
            set
            {
                if (_isFrequencyOfDayByTaskExtraLogic == value)
                {
                    return;
                }
                _isFrequencyOfDayByTaskExtraLogic = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
