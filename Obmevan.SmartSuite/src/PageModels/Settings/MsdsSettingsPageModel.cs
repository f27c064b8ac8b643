/*
 * Lets the user choose the country, language and MSDS format used for safety data sheets, and
 * saves that choice when the page disappears. Init blocks on two background lookups: whether user
 * data has been downloaded, and the saved SDS settings. Without downloaded data it sets empty
 * placeholder selections; otherwise it loads the saved country's language and format lists and
 * restores the saved selection. Each select command checks for user data again and then pushes a
 * picker page model. The picker's choice returns through ReverseInit, where a new country reloads
 * the lists and switches to that country's defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Obmevan.SmartSuite.PageModels.Settings
{
	public class MsdsSettingsPageModel : BasePageModel
	{
	    private readonly ISettingsManager _settingsManager;
	    private readonly IChemicalManager _chemicalManager;

	    /// <summary>
	    /// Language and format lists of the current country, handed to the language and format
	    /// pickers. Init or SetLangsFormatsByCountryAsync fills them, and they stay null until one
	    /// of those loads succeeds.
	    /// </summary>
	    private List<Language> _countryLanguages;
        private List<MsdsFormat> _countryFormats;


	    private SdsSettings _sdsSettings;
		public SdsSettings SdsSettings
		{
			get { return _sdsSettings; }
			set
			{
				if (Equals(_sdsSettings, value)) return;
				_sdsSettings = value;
				RaisePropertyChanged();
			}
		}

        private Country _selectedCountry;
		public Country SelectedCountry
		{
			get { return _selectedCountry; }
			set
			{
				if (Equals(_selectedCountry, value)) return;
				_selectedCountry = value;
				RaisePropertyChanged();
			}
		}

		private Language _selectedLanguage;
	    public Language SelectedLanguage
		{
			get { return _selectedLanguage; }
			set
			{
				if (Equals(_selectedLanguage, value)) return;
				_selectedLanguage = value;
				RaisePropertyChanged();
            }
		}

		private ObservableCollection<string> _languagesOfCountry;
		public ObservableCollection<string> LanguagesOfCountry
		{
			get { return _languagesOfCountry; }
			set
			{
				if (Equals(_languagesOfCountry, value)) return;
				_languagesOfCountry = value;
				RaisePropertyChanged();
			}
		}

		private ObservableCollection<string> _msdsFormatsOfCountry;
		public ObservableCollection<string> MsdsFormatsOfCountry
		{
			get { return _msdsFormatsOfCountry; }
			set
			{
				if (Equals(_msdsFormatsOfCountry, value)) return;
				_msdsFormatsOfCountry = value;
				RaisePropertyChanged();
			}
		}

        private MsdsFormat _selectedMsdsFormat;
		public MsdsFormat SelectedMsdsFormat
		{
			get { return _selectedMsdsFormat; }
			set
			{
				if (Equals(_selectedMsdsFormat, value)) return;
				_selectedMsdsFormat = value; 
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Expression-bodied, so FromFunc is called again on every read of each command property.
		/// </summary>
		public ICommand SelectCountryCommand => SingleExecutionCommand.FromFunc(ExecuteSelectCountryCommandAsync);
		public ICommand SelectLanguageCommand => SingleExecutionCommand.FromFunc(ExecuteSelectLanguageCommandAsync);
		public ICommand SelectMsdsFormatCommand => SingleExecutionCommand.FromFunc(ExecuteSelectMsdsFormatCommandAsync);

		public MsdsSettingsPageModel(ISettingsManager settingsManager, IChemicalManager chemicalManager)
		{
			this._settingsManager = settingsManager;
		    this._chemicalManager = chemicalManager;
		}


		public override void Init(object initData)
		{
		    // Both lookups run on thread-pool tasks and Init waits for both, because Init is
		    // synchronous and their results decide what gets loaded next.
		    var isDataAvailableTask = Task.Run(() => _chemicalManager.IsUserDataDownloaded());
		    var settingsTask = Task.Run(() => _settingsManager.GetSdsSettingsAsync());

		    Task.WaitAll(isDataAvailableTask, settingsTask);
		    var isDataAvailable = isDataAvailableTask.Result;
		    var settings = settingsTask.Result;


		    // With no downloaded user data, the saved settings are ignored and non-null empty
		    // objects are shown instead, so the country command's null guard does not stop it.
		    // CheckIfUserDataAvailable stops it instead.
		    if (!isDataAvailable)
		    {
		        SelectedCountry = new Country();
		        SelectedLanguage = new Language();
		        SelectedMsdsFormat = new MsdsFormat();
                return;
		    }

		    // Nothing is loaded unless a saved country exists, so a first visit leaves all three
		    // selections null.
		    if (settings != null && settings.Country != null)
		    {

		        // The tuple carries a flag (Item1), the country settings (Item2) and a message
		        // (Item3). When Item2 is null, the alert shows the generic error if Item1 is true
		        // and otherwise shows Item3's text. The alert is queued with
		        // BeginInvokeOnMainThread, so Init does not wait for it.
		        var task = Task.Run(() => _settingsManager.GetCountrySettingsAsync(settings.Country.Id));
		        var result = task.Result;
		        var msdsSettings = result.Item2;

		        if (msdsSettings == null)
		        {
		            Device.BeginInvokeOnMainThread(async () => await CoreMethods.DisplayAlert(CommonRes.Alert, result.Item1 ? CommonRes.CommonErrorMessage : result.Item3, CommonRes.OK));
		        }
		        else
		        {
		            _countryLanguages = msdsSettings.Country.Languages;
		            _countryFormats = msdsSettings.MsdsFormats;
		        }

                // The saved selection is restored even when the country lookup failed, so the
                // language and format lists can still be null.
                UpdateMsdsSettings(settings);
            }
		}

		public override void ReverseInit(object returnedData)
		{
			// Dispatches on the runtime type of the data a picker popped back. A Country reloads
			// the dependent lists, while a Language or MsdsFormat only replaces the current
			// selection.
			new IR.XF.Standard.Framework.Utils.Switch(returnedData)
				.Case(async (Country action) => { await SetLangsFormatsByCountryAsync((Country)returnedData); })
				.Case((Language action) => { SelectedLanguage = (Language)returnedData; })
				.Case((MsdsFormat action) => { SelectedMsdsFormat = (MsdsFormat)returnedData; });
		}

        /// <summary>
        /// The country is set first because the lookup reads SelectedCountry.Id. If Item1 is false
        /// and Item2 is also null, two alerts follow each other. In that case the lists and the
        /// language and format selections from the previous country are kept.
        /// </summary>
        private async Task SetLangsFormatsByCountryAsync(Country country)
		{
            SelectedCountry = country;
		    var result = await _settingsManager.GetCountrySettingsAsync(SelectedCountry.Id);
		    if (!result.Item1)
                await CoreMethods.DisplayAlert(CommonRes.Alert, result.Item3, CommonRes.OK);

		    if (result.Item2 != null)
		    {
		        // Copies the returned lists into new List instances before storing them.
		        _countryLanguages = new List<Language>(result.Item2.Country.Languages);
		        _countryFormats = new List<MsdsFormat>(result.Item2.MsdsFormats);

                SelectedLanguage = result.Item2.DefaultLanguage;
                SelectedMsdsFormat = result.Item2.DefaultMSDSFormat;
            }
            else
		        await CoreMethods.DisplayAlert(CommonRes.Alert, CommonRes.CommonErrorMessage, CommonRes.OK);
		}

		private void UpdateMsdsSettings(SdsSettings sdsSettings)
		{
            SelectedCountry = sdsSettings.Country;
            SelectedLanguage = sdsSettings.Language;
		    SelectedMsdsFormat = sdsSettings.MsdsFormat;
		}

		/// <summary>
		/// The three current selections are stored, including empty placeholders when no data was
		/// downloaded. The base handler runs only after the save has completed.
		/// </summary>
		protected override async void ViewIsDisappearing(object sender, EventArgs e)
		{
			SdsSettings sdsForStore = new SdsSettings
						              {
							              Country = SelectedCountry,
                                          Language = SelectedLanguage,
                                          MsdsFormat = SelectedMsdsFormat,
						              };
			await _settingsManager.SaveSdsSettingsAsync(sdsForStore);
			base.ViewIsDisappearing(sender, e);
		}

		private async Task ExecuteSelectCountryCommandAsync()
		{
		    if (!await CheckIfUserDataAvailable())
		        return;

            Logger.Trace("Select Country button clicked");

            if (SelectedCountry == null)
			{
				Logger.Trace("SelectedCountry is null! MSDSSettingsPageModel.cs");
				return;
			}


			await CoreMethods.PushPageModel<SelectCountryPageModel>(SelectedCountry, true, false);
		}

		private async Task ExecuteSelectLanguageCommandAsync()
		{
            if (!await CheckIfUserDataAvailable())
                return;

            Logger.Trace("Select language button clicked");
			// The Tuple type must match the cast in SelectLanguagePageModel.Init exactly; the list
			// may be null if no country settings were loaded.
			await CoreMethods.PushPageModel<SelectLanguagePageModel>(new Tuple<Language, List<Language>>(SelectedLanguage, _countryLanguages), true, false);
		}

		private async Task ExecuteSelectMsdsFormatCommandAsync()
		{
            if (!await CheckIfUserDataAvailable())
                return;

            Logger.Trace("Select Sds Formats button clicked");
			// Same contract as the language picker: the current format plus the cached list, cast
			// back in SelectMsdsFormatPageModel.Init.
			await CoreMethods.PushPageModel<SelectMsdsFormatPageModel>(new Tuple<MsdsFormat, List<MsdsFormat>>(SelectedMsdsFormat, _countryFormats), true, false);
		}

	    /// <summary>
	    /// Shows the sync error alert and returns false when user data has not been downloaded;
	    /// otherwise returns true with no UI.
	    /// </summary>
	    public async Task<bool> CheckIfUserDataAvailable()
	    {
	        if (!await _chemicalManager.IsUserDataDownloaded())
	        {
	            await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.SyncErrorMessage, CommonRes.OK);

	            return false;
	        }

	        return true;
	    }
	}
}
