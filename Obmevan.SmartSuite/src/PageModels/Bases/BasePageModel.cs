/*
 * Base page model that sets up shared state and helpers for its subclasses. It builds an
 * AutoMapper mapper that turns flat DTOs into nested models, and it tracks loading text and flags
 * for binding. It shows or hides the download-all button from network access at creation and from
 * user-mode messages later. It also provides debounced deferred actions driven by one replaceable
 * CancellationTokenSource, toast notifications, URL checks and page-popping commands.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Helpers;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.Resources;
using FreshMvvm;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Plugin.Toasts;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public class BasePageModel : FreshBasePageModel
    {
        /// <summary>
        /// Created once per instance in the constructor. Subclasses use it to turn MaterialModelDTO
        /// into MaterialModel and FolderModelDTO into FolderModel.
        /// </summary>
        protected readonly IMapper mapper;

        private string _loadingText;

        private List<FolderMaterialsModel> _folderMaterialsList;

        private bool _isLoading;

        private bool _isDownloadAllDocumentsButtonVisible;

        public string LoadingText
        {
            get
            {
                return _loadingText;
            }
            set
            {
                if (string.Equals(_loadingText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _loadingText = value;
                RaisePropertyChanged(nameof(LoadingText));
            }
        }

        public List<FolderMaterialsModel> FolderMaterialsList
        {
            get
            {
                return _folderMaterialsList;
            }
            set
            {
                if (Equals(_folderMaterialsList, value))
                {
                    return;
                }

                _folderMaterialsList = value;
                RaisePropertyChanged(nameof(FolderMaterialsList));
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsDownloadAllDocumentsButtonVisible
        {
            get
            {
                return _isDownloadAllDocumentsButtonVisible;
            }

            set
            {
                if (_isDownloadAllDocumentsButtonVisible == value)
                    return;

                _isDownloadAllDocumentsButtonVisible = value;
                RaisePropertyChanged(nameof(IsDownloadAllDocumentsButtonVisible));
            }
        }

        /// <summary>
        /// The expression body builds a new command object each time the property is read.
        /// </summary>
        public ICommand DoneCommand => SingleExecutionCommand.FromFunc(ExecuteDoneCommandAsync);

        public ICommand PerformOnBackButtonPressedCommandAsync => SingleExecutionCommand.FromFunc(ExecutePerformOnBackButtonPressedCommandAsync);

        /// <summary>
        /// Belongs to the most recent ExecuteDefferedAction call. It is replaced on each call and
        /// cancelled by the next call or by CancelLastAction.
        /// </summary>
        private CancellationTokenSource _ts = new CancellationTokenSource();

        /// <summary>
        /// Static, so every page model shares one logger. It is resolved through DependencyService
        /// the first time the type is used.
        /// </summary>
        protected static ILogger Logger = DependencyService.Get<ILogManager>().GetLog();

        public BasePageModel()
        {
            var mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.SkipNonPublicSourceExtensionMethods();

                // ForPath copies the flat DTO fields into the nested Material object. HazardRating
                // goes straight onto the model.
                cfg.CreateMap<MaterialModelDTO, MaterialModel>()
                    .ForPath(o => o.Material.MaterialId, m => m.MapFrom(s => s.MaterialId))
                    .ForPath(o => o.Material.CwNo, m => m.MapFrom(s => s.CwNo))
                    .ForPath(o => o.Material.Cas, m => m.MapFrom(s => s.Cas))
                    .ForPath(o => o.Material.Id, m => m.MapFrom(s => s.Id))
                    .ForPath(o => o.Material.Name, m => m.MapFrom(s => s.Name))
                    .ForPath(o => o.HazardRating, m => m.MapFrom(s => s.HazardRating));

                // Identity fields go into the nested Folder object. The two counts go through the
                // FolderModel setters, which also raises IsEmptyFolder.
                cfg.CreateMap<FolderModelDTO, FolderModel>()
                    .ForPath(o => o.Folder.FolderId, m => m.MapFrom(s => s.FolderId))
                    .ForPath(o => o.Folder.IsSystemFolder, m => m.MapFrom(s => s.IsSystemFolder))
                    .ForPath(o => o.Folder.Name, m => m.MapFrom(s => s.Name))
                    .ForPath(o => o.Folder.ParentFolderId, m => m.MapFrom(s => s.ParentFolderId))
                    .ForPath(o => o.SubFoldersCount, m => m.MapFrom(s => s.SubFoldersCount))
                    .ForPath(o => o.MaterialsCount, m => m.MapFrom(s => s.MaterialsCount));
            });
            mapper = mapperConfiguration.CreateMapper();

            // The starting visibility depends only on internet access. After that,
            // UserModeChangedHandler sets it from the user mode alone.
            IsDownloadAllDocumentsButtonVisible = Connectivity.NetworkAccess == NetworkAccess.Internet;

            // App sends this message with the new UserModeEnum; the subscription is tied to this
            // instance.
            MessagingCenter.Subscribe<App, UserModeEnum>(this, "UserModeChangedMessage", UserModeChangedHandler);
        }

        protected async Task<bool> AskUserIsDownloadOfDocumentsShouldBePerformed(long numberOfDocuments)
        {
            // The || short-circuits, so counts below 1000 return true without asking. For example,
            // 999 goes ahead silently, while 1000 returns the user's OK or Cancel choice.
            return numberOfDocuments < 1000 || await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.DownloadAllDocumentsAlert, CommonRes.OK, CommonRes.Cancel);
        }

        protected async Task ExecuteDefferedAction(Action<CancellationToken> action, int delay = 250)
        {
            // Cancelling the previous source debounces the action. For example, two calls 100 ms
            // apart with the 250 ms default make the first Task.Delay throw on its cancelled
            // token, so only the second action runs.
            _ts?.Cancel();
            _ts = new CancellationTokenSource();
            var ct = _ts.Token;
            // StartNew with an async lambda finishes its outer task at the lambda's first await.
            // This method therefore returns before the delay or the action has run.
            await Task.Factory.StartNew(async () =>
            {
                await Task.Delay(delay, ct);
                // This check covers a cancel that arrives after the delay ends but before the
                // action is invoked.
                if (!ct.IsCancellationRequested)
                {
                    action.Invoke(ct);
                }
            }, ct);
        }

        protected void CancelLastAction()
        {
            Logger.Trace("Сlick cancel");
            // Cancels whatever deferred action is still waiting. An action that has already
            // started gets the same token and may check it.
            _ts?.Cancel();
        }

        public async Task ShowNotificationAsync(string title, string description)
        {
            var notificator = DependencyService.Get<IToastNotificator>();
            // ClearFromHistory asks the toast plugin not to keep this notification in the system
            // history.
            var options = new NotificationOptions()
            {
                Title = title,
                Description = description,
                ClearFromHistory = true
            };
            await notificator.Notify(options);
        }

        /// <summary>
        /// Function to check if strURL is a valid URL
        /// </summary>
        /// <param name="strURL">defines the URL</param>
        /// <returns>True if a valid URL, else returns false</returns>
        public bool CheckURLValid(string strURL)
        {
            return Uri.IsWellFormedUriString(strURL, UriKind.Absolute);
        }

        public async Task ExecuteDoneCommandAsync()
        {
            Logger.Info("Done button clicked");

            // FreshMvvm's PopPageModel(data, modal) overload pops a modal page and passes null
            // back as the returned data.
            await CoreMethods.PopPageModel(null, true);
        }

        public void ShowLoading(string message)
        {
            // Upper-cased for display; a null message throws here.
            LoadingText = message.ToUpper();
            IsLoading = true;
        }

        public void HideLoading()
        {
            LoadingText = string.Empty;
            IsLoading = false;
        }

        public void ReactToException()
        {
        }

        private async Task ExecutePerformOnBackButtonPressedCommandAsync()
        {
            // Back presses are ignored while a load is in progress, so the page stays until
            // HideLoading runs.
            if (IsLoading)
                return;

            // Pops the page as non-modal.
            await CoreMethods.PopPageModel(false);
        }

        private void UserModeChangedHandler(object sender, UserModeEnum e)
        {
            // The button is visible only in Pro mode, whatever the network state.
            IsDownloadAllDocumentsButtonVisible = e == UserModeEnum.Pro;
        }
    }
}
