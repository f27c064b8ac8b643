/*
 * Runs a mode's home page: a search text is matched against the user's own base or the full base,
 * and the matches fill FilteredChemicalsList page by page. SearchAsync resets _pageNumber to 1 and
 * replaces the list, while LoadMoreAsync advances _pageNumber and appends to it; both fetch
 * through GetPageAsync, which picks the source from IsOwnBaseEnabled and WorkMode and sets
 * _hasMore. Before pushing a screen, every navigation command writes WorkMode into
 * BL.AppContext.Mode, so the pushed screen reads that mode. SearchingState tells the view whether
 * it is idle, searching, empty, or showing own-base or full-base results.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.SL;
using IR.XF.Standard.Framework.Collections;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    /// <summary>
    /// Home page of a mode: searches the chemicals of the user's own base (offline) or of the full
    /// base (online, paged), and opens chemicals, folders, a scanned code or a found chemical in the
    /// screens of the mode.
    /// </summary>
    public class BaseHomePageModel : BaseChemicalPageModel
    {
        /// <summary>
        /// Rows asked for per fetch; a page that comes back with exactly this many rows is taken to
        /// mean that more may follow.
        /// </summary>
        private const int PageSize = 20;

        /// <summary>
        /// Comes from the platform through DependencyService and may be null, which ScanQrCommand
        /// checks before scanning.
        /// </summary>
        private readonly IScanner _scanner = DependencyService.Get<IScanner>();

        private string _searchValue;
        private SearchingState _searchingState;
        private bool _isOwnBaseEnabled = true;
        private bool _isSearchFullAvailable;
        private bool _isListLoading;
        private bool _isChemicalsSelected;
        private bool _isFoldersSelected;
        private bool _isQrScanSelected;
        private ObservableRangeCollection<MaterialModel> _filteredChemicalsList;
        /// <summary>
        /// 1-based page of the current search. For own-base sources it becomes a skip count of
        /// (_pageNumber - 1) * PageSize; for example, page 3 skips 40 rows.
        /// </summary>
        private int _pageNumber = 1;
        /// <summary>
        /// Set by each GetPageAsync call; while false, LoadMoreAsync fetches nothing.
        /// </summary>
        private bool _hasMore;

        public BaseHomePageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager,
            ILocalStorage localStorage, IDownloadAllDocumentsManager downloadAllDocumentsManager, IServiceClient serviceClient,
            IRiskAssessmentManager riskAssessmentManager)
            : base(chemicalManager, settingsManager, localStorage, downloadAllDocumentsManager, serviceClient, riskAssessmentManager)
        {
            // Network access is checked only here, when the page model is built.
            IsSearchFullAvailable = Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// The mode the chemicals, folders and document screens work in while opened from this page.
        /// </summary>
        protected virtual Mode WorkMode => BL.AppContext.Mode;

        public string SearchValue
        {
            get => _searchValue;
            set { _searchValue = value; RaisePropertyChanged(nameof(SearchValue)); }
        }

        public SearchingState SearchingState
        {
            get => _searchingState;
            set { _searchingState = value; RaisePropertyChanged(nameof(SearchingState)); }
        }

        public bool IsOwnBaseEnabled
        {
            get => _isOwnBaseEnabled;
            set { _isOwnBaseEnabled = value; RaisePropertyChanged(nameof(IsOwnBaseEnabled)); }
        }

        public bool IsSearchFullAvailable
        {
            get => _isSearchFullAvailable;
            set { _isSearchFullAvailable = value; RaisePropertyChanged(nameof(IsSearchFullAvailable)); }
        }

        public bool IsListLoading
        {
            get => _isListLoading;
            set { _isListLoading = value; RaisePropertyChanged(nameof(IsListLoading)); }
        }

        public bool IsChemicalsSelected
        {
            get => _isChemicalsSelected;
            set { _isChemicalsSelected = value; RaisePropertyChanged(nameof(IsChemicalsSelected)); }
        }

        public bool IsFoldersSelected
        {
            get => _isFoldersSelected;
            set { _isFoldersSelected = value; RaisePropertyChanged(nameof(IsFoldersSelected)); }
        }

        public bool IsQrScanSelected
        {
            get => _isQrScanSelected;
            set { _isQrScanSelected = value; RaisePropertyChanged(nameof(IsQrScanSelected)); }
        }

        public ObservableRangeCollection<MaterialModel> FilteredChemicalsList
        {
            get => _filteredChemicalsList;
            set { _filteredChemicalsList = value; RaisePropertyChanged(nameof(FilteredChemicalsList)); }
        }

        public ICommand FilterChemicalsCommand => SingleExecutionCommand.FromFunc(SearchAsync);

        /// <summary>
        /// Clears only the text and the state; the last results stay in FilteredChemicalsList.
        /// </summary>
        public ICommand SetPageStateCommandToIdle => new Command(() =>
        {
            SearchValue = string.Empty;
            SearchingState = SearchingState.Idle;
        });

        public ICommand SearchInFullBaseCommand => SingleExecutionCommand.FromFunc(() => ChangeBaseAsync(false));

        public ICommand SearchInOwnBaseCommand => SingleExecutionCommand.FromFunc(() => ChangeBaseAsync(true));

        public ICommand LoadMoreCommand => SingleExecutionCommand.FromFunc(LoadMoreAsync);

        public ICommand OpenChemicalsPageCommand => SingleExecutionCommand.FromFunc(async () =>
        {
            // The flag stays on while the push is awaited and is cleared after it returns.
            IsChemicalsSelected = true;
            BL.AppContext.Mode = WorkMode;
            await CoreMethods.PushPageModel<ChemicalsPageModel>();
            IsChemicalsSelected = false;
        });

        public ICommand OpenFoldersPageCommand => SingleExecutionCommand.FromFunc(async () =>
        {
            IsFoldersSelected = true;
            BL.AppContext.Mode = WorkMode;
            await CoreMethods.PushPageModel<ChemicalsTreePageModel>();
            IsFoldersSelected = false;
        });

        /// <summary>
        /// The scanned code is searched for in the own base.
        /// </summary>
        public ICommand ScanQrCommand => SingleExecutionCommand.FromFunc(async () =>
        {
            // A missing scanner, or a scan that is already running, makes the tap do nothing.
            if (_scanner == null || _scanner.IsWorking)
                return;

            IsQrScanSelected = true;
            var result = await _scanner.Scan();
            IsQrScanSelected = false;
            // A cancelled or blank scan leaves the current search untouched.
            if (string.IsNullOrWhiteSpace(result?.Text))
                return;

            SearchValue = result.Text;
            // Forces the own base, so the code is looked for among the user's chemicals even if
            // the full base was chosen before.
            IsOwnBaseEnabled = true;
            await SearchAsync();
        });

        /// <summary>
        /// A risk assessment opens for assessing, a chemical opens its document filter in Smart V
        /// and its folders otherwise.
        /// </summary>
        public ICommand FilteredOwnBaseChemicalTapCommand => SingleExecutionCommand.FromFunc<MaterialModel>(async model =>
        {
            BL.AppContext.Mode = WorkMode;
            // The risk assessment check comes first, so a row that holds one never opens the
            // document filter or the folders.
            if (model.RiskAssessmentData != null)
                await CoreMethods.PushPageModel<ChemicalRiskAssessmentPageModel>(model.RiskAssessmentData);
            else if (WorkMode == Mode.SmartV)
                await OpenChemical(model.Material, null, null);
            else
                await CoreMethods.PushPageModel<ChemicalFoldersPageModel>(model.Material);
        });

        /// <summary>
        /// A chemical of the full base is in no folder of the user: its document opens directly.
        /// </summary>
        public ICommand FilteredFullBaseChemicalTapCommand => SingleExecutionCommand.FromFunc<MaterialModel>(async model =>
        {
            BL.AppContext.Mode = WorkMode;
            await OpenChemical(model.Material, null, null);
        });

        /// <summary>
        /// Switching the base reruns the search only when there is text to search for; otherwise
        /// only the flag changes.
        /// </summary>
        private async Task ChangeBaseAsync(bool own)
        {
            IsOwnBaseEnabled = own;
            if (!string.IsNullOrWhiteSpace(SearchValue))
                await SearchAsync();
        }

        private async Task SearchAsync()
        {
            // Blank text gives Idle without a fetch and leaves the old list in place.
            if (string.IsNullOrWhiteSpace(SearchValue))
            {
                SearchingState = SearchingState.Idle;
                return;
            }

            SearchingState = SearchingState.Searching;
            // A new search always starts again from the first page.
            _pageNumber = 1;
            var found = await GetPageAsync();
            FilteredChemicalsList = new ObservableRangeCollection<MaterialModel>(found);
            // No rows gives NoRecords; otherwise the state is Result for the own base and
            // ResultFullDb for the full base.
            SearchingState = found.Count == 0 ? SearchingState.NoRecords
                : IsOwnBaseEnabled ? SearchingState.Result : SearchingState.ResultFullDb;
        }

        private async Task LoadMoreAsync()
        {
            // Nothing is loaded before a search has made the list, or after the last page came
            // back short.
            if (!_hasMore || FilteredChemicalsList == null)
                return;

            IsListLoading = true;
            _pageNumber++;
            FilteredChemicalsList.AddRange(await GetPageAsync(), NotifyCollectionChangedAction.Add);
            IsListLoading = false;
        }

        private async Task<List<MaterialModel>> GetPageAsync()
        {
            List<MaterialModel> found;
            // Full base: the service is asked by page number rather than by skip, and a null
            // result counts as no rows.
            if (!IsOwnBaseEnabled)
            {
                var result = await _chemicalManager.SearchMaterialsByNameAsync(SearchValue, _pageNumber, PageSize);
                found = (result?.Rows ?? new List<Core.Entities.Material>()).Select(x => new MaterialModel { Material = x }).ToList();
            }
            else if (WorkMode == Mode.RiskAssessment)
            {
                // Own base in risk assessment mode: assessments are fetched by skip and take, and
                // each row takes its name and hazard rating from its assessment.
                found = (await _chemicalManager.SearchRiskAssessmentMaterialsByNameAsync((_pageNumber - 1) * PageSize, PageSize, SearchValue))
                    .Select(x => new MaterialModel(x)).ToList();
            }
            else
            {
                // Own base in any other mode: material DTOs are fetched by skip and take and
                // mapped to rows.
                found = mapper.Map<List<MaterialModelDTO>, List<MaterialModel>>(
                    await _chemicalManager.FilterMaterialsAsync((_pageNumber - 1) * PageSize, PageSize, SearchValue));
            }

            // With PageSize 20, a page of 20 rows gives true and a page of 13 gives false; when
            // the total is an exact multiple of 20, one more fetch returns nothing before loading
            // stops.
            _hasMore = found.Count == PageSize;
            return found;
        }
    }
}
