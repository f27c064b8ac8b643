/*
 * Shows a list of chemical materials that is loaded in pages, filtered by a search term and used
 * to open a material or download and remove its documents. Which manager call and which next page
 * are used depends on the app mode: risk assessment, VDocs or the default material mode. Init
 * loads the first page. The search and load-more paths share _pageNumber and SearchValue. Both
 * fetch through GetMaterialsListCollections off the UI thread and apply the result on the main
 * thread. The download and remove commands exit while IsLoading is set, and they call ShowLoading
 * and HideLoading around their work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using Xamarin.Forms;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Obmevan.SmartSuite.BL;
using ServiceStack;

namespace Obmevan.SmartSuite.PageModels
{
    public class ChemicalsPageModel : BaseDownloadingSupporterPageModel
    {
        /// <summary>
        /// Filled from the current page by name each time the search bar is toggled, so the XAML
        /// must contain an Entry named "SearchEntry".
        /// </summary>
        Entry _searchEntry;

        #region -- Public helpers --
        /// <summary>
        /// Replaced as a whole by Init and by search, and appended to by load-more; the change
        /// notification only fires when a different instance is assigned.
        /// </summary>
        public IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel> FilteredChemicalsList
        {
            get { return _filteredChemicalsList; }
            set
            {
                if(Equals(_filteredChemicalsList, value))
                {
                    return;
                }

                _filteredChemicalsList = value;
                RaisePropertyChanged(nameof(FilteredChemicalsList));
            }
        }

        public string SearchValue
        {
            get { return _searchValue; }
            set
            {
                // Ordinal comparison, so a change that only alters letter case still counts as a
                // new value and raises the notification.
                if(string.Equals(_searchValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchValue = value;
                RaisePropertyChanged(nameof(SearchValue));
            }
        }

        public bool IsSearchBarVisible
        {
            get { return _isSearchBarVisible; }
            set
            {
                if(_isSearchBarVisible == value)
                {
                    return;
                }

                _isSearchBarVisible = value;
                RaisePropertyChanged(nameof(IsSearchBarVisible));
            }
        }

        /// <summary>
        /// Each of these command getters builds a new command object on every access instead of
        /// caching one.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return new Command(async () => await ExecuteLoadMoreCommandAsync());
            }
        }

        public ICommand ItemTapCommand
        {
            get
            {
                Func<MaterialModel, Task> func = async model => await ExecuteItemTapCommandAsync(model);
                return SingleExecutionCommand.FromFunc<MaterialModel>(func);
            }
        }
        public ICommand OpenSearchBarCommand
        {
            get
            {
                return new Command(async () => await ExecuteOpenSearchBarCommandAsync());
            }
        }

        public ICommand FilterChemicalsCommand
        {
            get
            {
                // The search text passed in only starts the deferred filter; the query itself
                // reads the SearchValue property.
                return new Command<string>(async searchValue => 
                {
                    await ExecuteFilterChemicalsCommandAsync(searchValue);
                });
            }
        }

        public ICommand DownloadAllDocumentsInFolderCommand
        {
            get { return SingleExecutionCommand.FromFunc(async () => await ExecuteDownloadAllDocumentsInFolderCommand()); }
        }

        public ICommand DownloadDocumentInSpecificFolder
        {
            get { return SingleExecutionCommand.FromFunc(async f => 
            {
                await ExecuteDownloadDocumentInSpecificFolder(f);
            }); }
        }

        public ICommand RemoveAllDocumentsFromLocalStorageAsyncCommand
        {
            get { return SingleExecutionCommand.FromFunc(async () => await ExecuteRemoveAllDocumentsFromLocalStorageAsyncCommand()); }
        }

        #endregion

        #region --Fields--
        IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel> _filteredChemicalsList;
        string _searchValue;
        bool _isSearchBarVisible;
        /// <summary>
        /// One-based page index: the fetch offset is (_pageNumber - 1) * _pageItemsCount, so page 3
        /// with 100 items per page skips 200 rows and takes the next 100.
        /// </summary>
        int _pageNumber = 1;
        int _pageItemsCount = 100;
        /// <summary>
        /// Set for the duration of a load-more call so that a second scroll trigger returns early.
        /// </summary>
        bool _isLoadingMore;
        #endregion

        public ChemicalsPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager, 
                                  ILocalStorage localStorage, IServiceClient serviceClient, 
                                  IRiskAssessmentManager riskAssessmentManager,
                                  IDownloadAllDocumentsManager downloadAllDocumentsManager) 
                                    : base(chemicalManager, settingsManager, localStorage, serviceClient, 
                                           riskAssessmentManager, downloadAllDocumentsManager)
        { }

        /// <summary>
        /// Loads the first page (offset 0, 100 items, empty search). In risk assessment mode the
        /// list is only assigned when results come back, so an empty result leaves the property
        /// unchanged.
        /// </summary>
        public override async void Init(object initData)
        {
            if (Obmevan.SmartSuite.BL.AppContext.Mode.Equals(Mode.RiskAssessment))
            {
                var materialsList = await _chemicalManager.SearchRiskAssessmentMaterialsByNameAsync(0, _pageItemsCount, string.Empty);

                if (materialsList.HasAny())
                {
                    FilteredChemicalsList = new IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel>(materialsList.Select(i => new MaterialModel(i)));
                }
            }
            else
            {
                var materialsList = await _chemicalManager.FilterMaterialsAsync(0, _pageItemsCount, "");
                var filteredChemicalsList = mapper.Map<IEnumerable<Core.Models.MaterialModelDTO>, IEnumerable<MaterialModel>>(materialsList);

                FilteredChemicalsList = new IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel>(filteredChemicalsList);
            }
        }

        /// <summary>
        /// Gets the risk assessment data returned by a page this one pushed. It finds the row with
        /// the same TableId and replaces that row's data in place, so the list is not reloaded.
        /// Other modes and other return types are ignored.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            if (Obmevan.SmartSuite.BL.AppContext.Mode.Equals(Mode.RiskAssessment))
            {
                var newRiskAssessmentData = returnedData as Core.Entities.RiskAssessment.RiskAssessmentData;

                // find item that was updated
                if (newRiskAssessmentData is object)
                {
                    var item = FilteredChemicalsList.FirstOrDefault(x => x.RiskAssessmentData.TableId == newRiskAssessmentData.TableId);

                    // if we found it, then update it
                    if (item is object)
                    {
                        item.RiskAssessmentData = newRiskAssessmentData;
                    }
                }
            }
        }

        #region -- Private helpers --
        async Task ExecuteFilterChemicalsCommandAsync(string searchValue)
        {
            // Hands the filter to the base class's ExecuteDefferedAction with the value 250; the
            // cancellation token it supplies is not passed on to the filter.
            await ExecuteDefferedAction(
                async (ct) => await RunFilterChemicalsByName(searchValue), 250);
        }

        async Task RunFilterChemicalsByName(string searchValue)
        {
            // A new search always starts again from the first page, so later load-more calls
            // continue from page 2 of the new result.
            _pageNumber = 1;

            // Init is async void, so this awaited task ends when Init reaches its first await, and
            // the list replacement can still be pending when this method returns.
            await Task.Run(() => Init());
        }

        async void Init()
        {
            var matsList = await GetMaterialsListCollections();
            // The assignment raises PropertyChanged for a bound list, so it is marshalled to the
            // main thread after the fetch has run on a worker thread.
            Device.BeginInvokeOnMainThread(() => FilteredChemicalsList = matsList);
        }

        async Task ExecuteOpenSearchBarCommandAsync()
        {
            if(IsLoading)
            {
                return;
            }

            // Runs before the toggle, so it sees the old visibility: a hidden bar that is about to
            // open gets focus, and an open bar that is about to close loses it.
            AutoFocusSearchEntry();

            IsSearchBarVisible = !IsSearchBarVisible;

            // Closing the search clears the term and reloads page 1 unfiltered. Opening it only
            // shows the bar and leaves the list as it is.
            if(!IsSearchBarVisible)
            {
                SearchValue = string.Empty;
                _pageNumber = 1;

                await Task.Run(() => Init());
            }
        }

        void AutoFocusSearchEntry()
        {
            _searchEntry = CurrentPage.FindByName<Entry>("SearchEntry");

            if (!IsSearchBarVisible)
            {
                _searchEntry.Focus();
            }
            else
            {
                _searchEntry.Unfocus();
            }
        }
        async Task ExecuteItemTapCommandAsync(MaterialModel model)
        {
            // Serializes the selected material to JSON with ServiceStack's ToJson for the log
            // entry.
            Logger.Info($"Openning material '{model.Material.ToJson()}'");

            // In risk assessment mode the tapped row's RiskAssessmentData is sent to the next
            // page; otherwise the Material is sent.
            if (Obmevan.SmartSuite.BL.AppContext.Mode.Equals(Mode.RiskAssessment))
            { 
                //display a page to obtain risk assessment values
                await CoreMethods.PushPageModel<ChemicalRiskAssessmentPageModel>(model.RiskAssessmentData, false, false);
            }
            else 
            {
                await CoreMethods.PushPageModel<ChemicalFoldersPageModel>(model.Material, false, false);
            }
        }

        async Task ExecuteLoadMoreCommandAsync()
        {
            // A load that is still running is left to finish, so a page is not fetched twice.
            if (_isLoadingMore)
            {
                return;
            }

            _isLoadingMore = true;
            try
            {
                // Incremented before the fetch because GetMaterialsListCollections derives its
                // offset from _pageNumber.
                _pageNumber++;

                await Task.Run(AddMoreItems);
            }
            finally
            {
                _isLoadingMore = false;
            }
        }


        async Task AddMoreItems()
        {
            // Captured before the fetch so the later reference check can tell whether a search
            // replaced the list while this page was loading.
            var targetList = FilteredChemicalsList;
            var moreChemicalsList = await GetMaterialsListCollections();

            // Appends the next page to the existing collection instead of replacing it, so already
            // loaded rows and scroll position stay. A list that a new search replaced meanwhile
            // gets nothing.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ReferenceEquals(targetList, FilteredChemicalsList))
                {
                    targetList.AddRange(moreChemicalsList, NotifyCollectionChangedAction.Add);
                }
            });
        }

        /// <summary>
        /// Builds one page of results from the current _pageNumber, _pageItemsCount and
        /// SearchValue. Risk assessment entities are wrapped one by one in MaterialModel, and DTOs
        /// are converted with the mapper. Both Init paths and AddMoreItems go through it.
        /// </summary>
        async Task<IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel>> GetMaterialsListCollections()
        {
            if(Obmevan.SmartSuite.BL.AppContext.Mode.Equals(Mode.RiskAssessment))
            {
                var materialsList = await _chemicalManager.SearchRiskAssessmentMaterialsByNameAsync((_pageNumber - 1) * _pageItemsCount,
                                                                                                 _pageItemsCount, SearchValue);

                return new IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel>(materialsList.Select(i => new MaterialModel(i)));
            }
            else
            { 
                var allMaterialsList = await _chemicalManager.FilterMaterialsAsync((_pageNumber - 1) * _pageItemsCount, 
                                                                            _pageItemsCount, SearchValue);
                var moreChemicalsList = mapper.Map<IEnumerable<Core.Models.MaterialModelDTO>, IEnumerable<MaterialModel>>(allMaterialsList);

                return new IR.XF.Standard.Framework.Collections.ObservableRangeCollection<MaterialModel>(moreChemicalsList);
            }
        }

        async Task ExecuteRemoveAllDocumentsFromLocalStorageAsyncCommand()
        {
            if (IsLoading)
            {
                return;
            }

            // Nothing is deleted unless the user confirms. Cancel returns before the loading
            // indicator is shown.
            var isOk = await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.AreUSureUWantToDeleteAllDocuments, CommonRes.OK, CommonRes.Cancel);
            if(!isOk)
            {
                return;
            }

            ShowLoading(SmartSuiteRes.DocumentsDeleting);

            // The mode picks the removal call: folders and their ids for VDocs, report requests
            // for risk assessment, and material ids otherwise.
            if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.VDocs)
            {
                var foldersAndIds = await GetListOfFolders();
                await _downloadAllDocumentsManager.RemoveAllVDocksFromLocalStorage(foldersAndIds.Item1, foldersAndIds.Item2, false);
            }
            else if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.RiskAssessment)
            {
                var allRequests = await GetAllRiskReportRequests();
                await _downloadAllDocumentsManager.RemoveAllRaReportsFromLocalStorage(allRequests, false);
            }
            else
            {
                var ids = await GetAllMaterialIds();
                await _downloadAllDocumentsManager.RemoveGMEDocksFromLocalStorage(ids, false);
                // Keeps the loading indicator visible for three more seconds after the
                // material-mode removal before HideLoading runs.
                await Task.Delay(3000);
            }

            HideLoading();
        }

        async Task ExecuteDownloadAllDocumentsInFolderCommand()
        {
            if (IsLoading)
            {
                return;
            }

            ShowLoading(SmartSuiteRes.DocumentsDownloading);

            // The accept button is Keep, so choosing Keep yields true and choosing Update yields
            // false. That flag goes to each download call below.
            var isAllShouldBeDownloaded = await CoreMethods.DisplayAlert(CommonRes.Alert, 
                                                                         SmartSuiteRes.DownloadAllDocumentsModeQuestion, CommonRes.Keep, CommonRes.Update);

            if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.VDocs)
            {
                var listOfFoldersAndId = await GetListOfFolders();

                // VDocs passes a fixed count of 1000 to the prompt, while the other branches pass
                // the number of requests or materials they found. The download only runs if the
                // prompt returns true.
                var isAllowed = await AskUserIsDownloadOfDocumentsShouldBePerformed(1000L);

                if (isAllowed)
                {
                    await _downloadAllDocumentsManager.DownloadAllVDocuments(listOfFoldersAndId.Item1, listOfFoldersAndId.Item2, isAllShouldBeDownloaded);
                }
            }
            else if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.RiskAssessment)
            {
                var allRequests = await GetAllRiskReportRequests();
                var isAllowed = await AskUserIsDownloadOfDocumentsShouldBePerformed(allRequests.Count);
                if (isAllowed)
                {
                    await _downloadAllDocumentsManager.DownloadAllRiskReports(allRequests, isAllShouldBeDownloaded); 
                }
            }
            else
            {
                var materials = await GetListOfMaterials();
                var isAllowed = await AskUserIsDownloadOfDocumentsShouldBePerformed(materials.Count);
                if (isAllowed)
                {
                    await _downloadAllDocumentsManager.DownloadDocumentsForAllChemicals(materials, CommonRes.Restricted, isAllShouldBeDownloaded);
                }
            }

            HideLoading();
        }

        async Task ExecuteDownloadDocumentInSpecificFolder(object folder)
        {
            if (IsLoading)
            {
                return;
            }

            // Only MaterialModel parameters are handled; any other command parameter returns
            // before the loading indicator is shown.
            var model = folder as MaterialModel;
            if(model is null)
            {
                return;
            }

            ShowLoading(SmartSuiteRes.DocumentsDownloading);

            var isAllShouldBeDownloaded = await CoreMethods.DisplayAlert(CommonRes.Alert,
                                                                         SmartSuiteRes.DownloadAllDocumentsModeQuestion, CommonRes.Keep, CommonRes.Update);

            if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.VDocs)
            {
                // Unlike the download-all command, these calls limit the folders or report
                // requests to the given model and skip the size prompt.
                var listOfFoldersAndId = await GetListOfFolders(model);
                await _downloadAllDocumentsManager.DownloadAllVDocuments(listOfFoldersAndId.Item1, listOfFoldersAndId.Item2, isAllShouldBeDownloaded);
            }
            else if (Obmevan.SmartSuite.BL.AppContext.Mode == Mode.RiskAssessment)
            {
                var allRequests = await GetAllRiskReportRequests(model);
                await _downloadAllDocumentsManager.DownloadAllRiskReports(allRequests, isAllShouldBeDownloaded);
            }
            else
            {
                ShowLoading(SmartSuiteRes.DocumentsDownloading);
                // Looks up the folders of this one material by its MaterialId and downloads every
                // document in them.
                var allFolders = await _chemicalManager.GetFoldersByMaterialIdAsync(model.Material.MaterialId);
                await _downloadAllDocumentsManager.DownloadAllDocumentsForChemicalMaterial(allFolders, 
                                                                                           model.Material.MaterialId, 
                                                                                           CommonRes.Restricted, 0);
            }

            HideLoading();
        }

        #endregion
    }
}
