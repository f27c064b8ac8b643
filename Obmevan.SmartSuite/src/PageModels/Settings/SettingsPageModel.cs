/*
 * Backs the settings page: toggling local notifications, opening MSDS settings when online,
 * emailing logs, and clearing cached documents. Managers, the loading indicator and the helpers
 * that gather folders, material ids and risk report requests come from
 * BaseDownloadingSupporterPageModel. The page's own clear command passes risk report requests to
 * RemoveAllCachedDocuments. Clearing triggered by a true value returned to ReverseInit omits them.
 * The send command is enabled only while Email matches an address pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Obmevan.SmartSuite.PageModels.Settings
{
	public class SettingsPageModel : BaseDownloadingSupporterPageModel
	{
	    private DateTime _selectedDate;

		/// <summary>
		/// Resolved through DependencyService when the page model is constructed.
		/// </summary>
		public ISendLogService SendLogService = DependencyService.Get<ISendLogService>();



	    public SettingsPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager, ILocalStorage localStorage, IServiceClient serviceClient,
	        IRiskAssessmentManager riskAssessmentManager, IDownloadAllDocumentsManager downloadAllDocumentsManager) :
			base(chemicalManager, settingsManager, localStorage, serviceClient, riskAssessmentManager, downloadAllDocumentsManager)
		{
		}


		private Language _language;
		public Language Language
		{
			get { return _language; }
			set
			{
				if (Equals(_language, value)) return;
				_language = value;
				RaisePropertyChanged();
			}
		}

		private bool _isEmailValid;
		public bool IsEmailValid
		{
			get { return _isEmailValid; }
			set
			{
				if (_isEmailValid == value) return;
				_isEmailValid = value;
				RaisePropertyChanged();
			}
		}

		private string _email = "apps@support.example";
		public string Email
		{
			get { return _email; }
			set
			{
				if (string.Equals(_email, value, StringComparison.Ordinal)) return;
				_email = value;
				// SendToServerCommand builds a new Command on each read, so raising its change
				// makes bindings fetch a fresh command and re-run CanExecuteSendCommand against
				// the new Email.
				RaisePropertyChanged(nameof(SendToServerCommand));
				RaisePropertyChanged();
			}
		}

		private bool _isShowLocalNotification;
		public bool IsShowLocalNotification
		{
			get { return _isShowLocalNotification; }
			set
			{
				if (_isShowLocalNotification == value) return;
				_isShowLocalNotification = value;
				// Same technique: signalling the command property makes bindings re-read it after
				// the flag changes.
				RaisePropertyChanged(nameof(ChangeShowLocalNotificationCommand));
				RaisePropertyChanged();
			}
		}

		private bool _isShowDialogAboutSwitchMode;
		public bool IsShowDialogAboutSwitchMode
		{
			get { return _isShowDialogAboutSwitchMode; }
			set
			{
				if (_isShowDialogAboutSwitchMode == value) return;
				_isShowDialogAboutSwitchMode = value;
				RaisePropertyChanged();
			}
		}

		public ICommand ChangeShowLocalNotificationCommand => new Command(ExecuteChangeShowLocalNotification);
		public ICommand OpenMsdsSettingsCommand => SingleExecutionCommand.FromFunc(ExecuteOpenMsdsSettingsCommandAsync);
		public ICommand RemoveAllCachedDocumentsCommandAsync => SingleExecutionCommand.FromFunc(ExecuteRemoveAllCachedDocumentsCommandAsync);
		public ICommand SendToServerCommand => new Command(async () => await ExecuteSendToServerCommandAsync(), CanExecuteSendCommand);


		/// <summary>
		/// Loads the persisted notification flag after the base initialisation.
		/// </summary>
		public override void Init(object initData)
		{
			base.Init(initData);
			IsShowLocalNotification = ApplicationSettings.IsShowLocalNotification;
		}

		public override void ReverseInit(object returnedData)
		{
			// Only a boxed true starts clearing; false, null or any other returned object does
			// nothing.
			if (returnedData is bool && (bool) returnedData)
			{
				RemoveAllDocsExceptRA();
			}
		}

		/// <summary>
		/// Requires full internet access; any other NetworkAccess value shows an alert and does not
		/// navigate.
		/// </summary>
		private async Task ExecuteOpenMsdsSettingsCommandAsync()
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.ThisPageIsAvailableOnlyInOnlineMode, CommonRes.OK);

				return;
			}

			Logger.Trace("Sds settings button clicked");
			await CoreMethods.PushPageModel<MsdsSettingsPageModel>(null, false, false);
		}

		/// <summary>
		/// Besides answering CanExecute, this stores the outcome in IsEmailValid for the view. A
		/// null Email is tested as empty and fails. Matching ignores case. The domain must contain
		/// at least one label followed by a dot before the final label, so a domain with no dot is
		/// rejected.
		/// </summary>
		private bool CanExecuteSendCommand()
		{
			Regex regex = new Regex("\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z", RegexOptions.IgnoreCase);
			bool isMatch = regex.IsMatch(Email ?? string.Empty);
			IsEmailValid = isMatch;

			return isMatch;
		}

		private async Task ExecuteSendToServerCommandAsync()
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.YouCantSendDataInOfflineMode, CommonRes.OK);

				return;
			}

			Logger.Trace("Send Log to server clicked");

			// The returned flag chooses between the success text, formatted with Email, and the
			// failure text. The alert is shown with an empty title.
			bool isSended = await SendLogService.Send(Email);
			string message = isSended ? String.Format(SmartSuiteRes.EmailSentSuccessfully, Email) : SmartSuiteRes.EmailSentFailure;

			await CoreMethods.DisplayAlert("", message, CommonRes.OK);

		}

		private void ExecuteChangeShowLocalNotification()
		{
			// Flips the bound flag, then persists it so Init restores it next time.
			IsShowLocalNotification = !IsShowLocalNotification;
			ApplicationSettings.IsShowLocalNotification = IsShowLocalNotification;
		}

		private async Task ExecuteRemoveAllCachedDocumentsCommandAsync()
		{
			// Skips while a load is in progress, then asks for confirmation before gathering
			// anything.
			if(IsLoading)
				return;

			bool result = await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.AreUSureUWantToClearAllDocuments,
				CommonRes.OK, CommonRes.Cancel);

			if (!result)
				return;

			// The three gather steps run one after another. The second ShowLoading only changes
			// the message shown, and HideLoading runs after deletion completes.
			ShowLoading(SmartSuiteRes.GatheringDataBountAllDocuments);

			var listOfFoldersAndId = await GetListOfFolders();
			var allRequests = await GetAllRiskReportRequests();
			var listOfMaterials = await GetAllMaterialIds();

			ShowLoading(SmartSuiteRes.DocumentsDeleting);
			await _downloadAllDocumentsManager.RemoveAllCachedDocuments(listOfMaterials, listOfFoldersAndId.Item1, listOfFoldersAndId.Item2, allRequests);

			HideLoading();


		}

		/// <summary>
		/// Async void because ReverseInit calls it without awaiting. Unlike the command path, there
		/// is no confirmation, and the risk report requests argument is left out. Loading indicator
		/// updates are queued with BeginInvokeOnMainThread.
		/// </summary>
		private async void RemoveAllDocsExceptRA()
		{
			if (IsLoading)
				return;

			Device.BeginInvokeOnMainThread(() => { ShowLoading(SmartSuiteRes.GatheringDataBountAllDocuments); });

			var listOfFoldersAndId = await GetListOfFolders();
			var listOfMaterials = await GetAllMaterialIds();


			Device.BeginInvokeOnMainThread(() => { ShowLoading(SmartSuiteRes.DocumentsDeleting); });

			await _downloadAllDocumentsManager.RemoveAllCachedDocuments(listOfMaterials, listOfFoldersAndId.Item1, listOfFoldersAndId.Item2);

			Device.BeginInvokeOnMainThread(HideLoading);
		}
	}
}
