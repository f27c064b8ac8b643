/*
 * Runs a three-step picker that narrows a material's vendor documents by country, then language,
 * then vendor, and then lists the matching documents so one can be opened. Init unpacks the
 * material, folder id and callback. GetDataOfMaterial then loads the search response from local
 * storage, falls back to a network search that it caches, or leaves the page when it has neither.
 * SetListViewItems rebuilds ItemsList for the current step from _searchVendorDocument. When the
 * remaining documents leave no real choice, it can skip straight to the document list through
 * GetDocumentsAsync. PickMaterial, the show commands and the back command move _step and fill
 * _countryId, _languageId and the picked flags, which SetListViewItems reads, so those fields must
 * be set before each call to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using SearchingState = Obmevan.SmartSuite.PageModels.SearchingState;

namespace Obmevan.SmartSuite.PageModels
{
    public class SmartVFilterPageModel : BasePageModel
    {
        #region --> Custom properties <--

        private readonly IChemicalManager _chemicalManager;
        private readonly ILocalStorage _localStorage;
        private readonly IDownloadAllDocumentsManager _downloadAllDocumentsManager;
        /// <summary>
        /// Documents left after the most recent step's filter. SetListViewItems replaces it on
        /// every call, and PickDocument and FormFilteredListOfDocuments read it, so its contents
        /// always reflect the last step that was built.
        /// </summary>
        private List<Document> _filterDocuments = new List<Document>();
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Search response for the material. Every step filters its Documents list, so
        /// GetDataOfMaterial must set it before SetListViewItems or PickMaterial runs.
        /// </summary>
        SearchVendorDocumentResponse _searchVendorDocument;
        private Material _material;
        /// <summary>
        /// Null means a full search (see IsFullSearch). File names are built with 0 in its place
        /// when it is null.
        /// </summary>
        private long? _folderId;

        /// <summary>
        /// Country and language chosen so far. They are filled either by a tapped row in
        /// PickMaterial or by the auto-selection in SetListViewItems.
        /// </summary>
        private int _countryId;
        private int _languageId;
        /// <summary>
        /// Current step, 1 to 3. PickMaterial adds one to it to decide what a tapped row means, so
        /// a value of 3 plus one marks a vendor pick.
        /// </summary>
        private int _step = CountryStepNumber;
        /// <summary>
        /// Opacity pulse used between steps: the list drops to 0.5 for 200 ms and then returns to
        /// 1.
        /// </summary>
        private const double MaxOpacity = 1;
        private const double SemiOpacity = 0.5;
        private const int OpacityDelay = 200;
        private const int CountryStepNumber = 1;
        private const int LanguageStepNumber = 2;
        private const int VendorStepNumber = 3;
        
        #endregion

        #region --> Properties <--

        #region Backing Fields
        
        private object _itemsList;
        /// <summary>
        /// Gates the language and vendor commands. Both flags are cleared whenever the country step
        /// is shown again, so later steps can't be reopened with stale ids.
        /// </summary>
        private bool _isCountryPicked;
        private bool _isLanguagePicked;

        #endregion
        
        /// <summary>
        /// When true, SetListViewItems auto-selects whenever all remaining documents share one
        /// country, language and vendor, even if there are several of them.
        /// ChangeSettingDocumentCommandAsync turns it off so the user can pick manually; after that
        /// only a single remaining document triggers auto-selection.
        /// </summary>
        private bool _isAutoFilterShouldBeUsed;
        private bool IsAutoFilterShouldBeUsed
        {
            get => _isAutoFilterShouldBeUsed;
            set
            {
                if (_isAutoFilterShouldBeUsed == value) return;
                _isAutoFilterShouldBeUsed = value;
                RaisePropertyChanged(nameof(IsAutoFilterShouldBeUsed));
            }
        }
        
        /// <summary>
        /// Cleared when the whole response holds at most one document.
        /// ChangeSettingDocumentCommandAsync then acts as the back button instead of restarting the
        /// filter.
        /// </summary>
        private bool _isChangeCommandCanBePerformed;
        private bool IsChangeCommandCanBePerformed
        {
            get => _isChangeCommandCanBePerformed;
            set
            {
                if (_isChangeCommandCanBePerformed == value) return;
                _isChangeCommandCanBePerformed = value;
                RaisePropertyChanged(nameof(IsChangeCommandCanBePerformed));
            }
        }
        
        private string _selectedCountry;
        public string SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                if(String.Equals(_selectedCountry, value, StringComparison.Ordinal)) return;
                _selectedCountry = value;
                RaisePropertyChanged(nameof(SelectedCountry));
            }
        }

        private string _selectedLanguage;
        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                if(String.Equals(_selectedLanguage, value, StringComparison.Ordinal)) return;
                _selectedLanguage = value;
                RaisePropertyChanged(nameof(SelectedLanguage));
            }
        }
        
        private string _selectedVendor;
        public string SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                if(String.Equals(_selectedVendor, value, StringComparison.Ordinal)) return;
                _selectedVendor = value;
                RaisePropertyChanged(nameof(SelectedVendor));
            }
        }

        private string _materialName;
        public string MaterialName
        {
            get => _materialName;
            set
            {
                if (String.Equals(_materialName, value, StringComparison.Ordinal)) return;
                _materialName = value;
                RaisePropertyChanged(nameof(MaterialName));
            }
        }

        private double _opacity;
        public double Opacity
        {
            get => _opacity;
            set
            {
                // An exact comparison is enough here because only the two opacity constants are
                // ever assigned.
                if (_opacity == value) return;
                _opacity = value;
                RaisePropertyChanged(nameof(Opacity));
            }
        }

        private int _stepOfHeader;
        public int StepOfHeader
        {
            get => _stepOfHeader;
            set
            {
                if (_stepOfHeader == value) return;
                _stepOfHeader = value;
                // IsBackStepVisible is computed from StepOfHeader, so bindings to it must be told
                // when the step changes.
                RaisePropertyChanged(nameof(IsBackStepVisible));
                RaisePropertyChanged(nameof(StepOfHeader));
            }
        }

        private bool _isButtonsVisible;
        public bool IsButtonsVisible
        {
            get => _isButtonsVisible;
            set
            {
                if (_isButtonsVisible == value) return;
                _isButtonsVisible = value;
                RaisePropertyChanged(nameof(IsButtonsVisible));
            }
        }
        
        /// <summary>
        /// Holds one of four values: a collection of SmartVFilterListViewModel rows during the
        /// filter steps, a collection of SmartVFilterPDFModel rows once documents are listed, a
        /// bare placeholder object while loading, or null. ExecuteSelectItemCommandAsync dispatches
        /// on the row type it receives.
        /// </summary>
        public object ItemsList
        {
            get => _itemsList;
            set
            {
                if (Equals(_itemsList, value))
                    return;

                _itemsList = value;
                RaisePropertyChanged(nameof(ItemsList));
            }
        }

        /// <summary>
        /// True when no folder id was passed in. GetDataOfMaterial sends the negation as IsShowOwn.
        /// </summary>
        public bool IsFullSearch => _folderId == null;

        private SearchingState _searchingState = SearchingState.Result;

        public SearchingState SearchingState
        {
            get => _searchingState;
            set
            {
                if (_searchingState == value) return;
                _searchingState = value;
                RaisePropertyChanged(nameof(SearchingState));
            }
        }

        #endregion

        #region --> Commands <--

        public ICommand SelectItemCommand =>
            SingleExecutionCommand.FromFunc<object>(async (model) => await ExecuteSelectItemCommandAsync(model), 400);

        public ICommand ShowCountriesCommand =>
            SingleExecutionCommand.FromFunc(ExecuteShowCountriesCommandAsync, 400);

        public ICommand ShowLanguagesCommand =>
            SingleExecutionCommand.FromFunc(ExecuteShowLanguagesCommandAsync, 400);

        public ICommand ShowVendorsCommand =>
            SingleExecutionCommand.FromFunc(ExecuteShowVendorsCommandAsync, 400);
        
        public ICommand ChangeCommand => 
            SingleExecutionCommand.FromFunc(async () => await ChangeSettingDocumentCommandAsync(), 400);
        
        public ICommand BackStepCommand => 
            SingleExecutionCommand.FromFunc(async () => await ExecuteBackStepCommandAsync(), 400);
        
        #endregion
        
        #region --> Bool properties <--
        
        private bool _isCountrySelected;
        public bool IsCountrySelected
        {
            get => _isCountrySelected;
            set
            {
                if (_isCountrySelected == value) return;
                _isCountrySelected = value;
                RaisePropertyChanged(nameof(IsCountrySelected));
            }
        }
        
        private bool _isLanguageSelected;
        public bool IsLanguageSelected
        {
            get => _isLanguageSelected;
            set
            {
                if (_isLanguageSelected == value) return;
                _isLanguageSelected = value;
                RaisePropertyChanged(nameof(IsLanguageSelected));
            }
        }
        
        private bool _isVendorSelected;
        public bool IsVendorSelected
        {
            get => _isVendorSelected;
            set
            {
                if (_isVendorSelected == value) return;
                _isVendorSelected = value;
                RaisePropertyChanged(nameof(IsVendorSelected));
            }
        }

        private bool _isDocumentsVisible;
        public bool IsDocumentsVisible
        {
            get => _isDocumentsVisible;
            set
            {
                if (_isDocumentsVisible == value) return;
                _isDocumentsVisible = value;
                RaisePropertyChanged(nameof(IsDocumentsVisible));
            }
        }

        private bool _isFilterFullyFilled;
        public bool IsFilterFullyFilled
        {
            get => _isFilterFullyFilled;
            set
            {
                if(_isFilterFullyFilled == value) return;
                _isFilterFullyFilled = value;
                RaisePropertyChanged(nameof(IsFilterFullyFilled));
            }
        }
        
        private bool _isStepButtonVisible;
        public bool IsStepButtonsVisible
        {
            get => _isStepButtonVisible;
            set
            {
                if(_isStepButtonVisible == value) return;
                _isStepButtonVisible = value;
                // IsBackStepVisible also depends on this flag, so it is raised together with it.
                RaisePropertyChanged(nameof(IsBackStepVisible));
                RaisePropertyChanged(nameof(IsStepButtonsVisible));
            }
        }

        private bool _isChangeButtonVisible;
        public bool IsChangeButtonVisible
        {
            get => _isChangeButtonVisible;
            set
            {
                if(_isChangeButtonVisible == value) return;
                _isChangeButtonVisible = value;
                RaisePropertyChanged(nameof(IsChangeButtonVisible));
            }
        }

        /// <summary>
        /// The back button appears only from step 2 onward and only while step buttons are shown.
        /// For example, StepOfHeader 3 while documents are listed (buttons hidden) gives false.
        /// </summary>
        public bool IsBackStepVisible => StepOfHeader > 1 && IsStepButtonsVisible;
        
        #endregion
        
        public SmartVFilterPageModel(IChemicalManager chemicalManager, ILocalStorage localStorage, 
            IDownloadAllDocumentsManager downloadAllDocumentsManager, ISettingsManager settingsManager)
        {
            _chemicalManager = chemicalManager;
            _localStorage = localStorage;
            _downloadAllDocumentsManager = downloadAllDocumentsManager;
            _settingsManager = settingsManager;
        }

        #region FreshMvvm methods
        
        /// <summary>
        /// initData must be a Tuple of Material, nullable folder id and Action; any other type
        /// makes the cast throw. The flags are reset before loading so that the first
        /// SetListViewItems call may auto-select.
        /// </summary>
        public override async void Init(object initData)
        {
            IsChangeCommandCanBePerformed = true;
            IsAutoFilterShouldBeUsed = true;
            IsCountrySelected = true;
            IsStepButtonsVisible = false;
            Opacity = MaxOpacity;
            StepOfHeader = CountryStepNumber;
            var data = (Tuple<Material, long?, Action>)initData;
            _material = data.Item1;
            _folderId = data.Item2;
            MaterialName = _material.Name;
            IsButtonsVisible = true;
            await GetDataOfMaterial(_material.MaterialId, _folderId);
            // The callback runs after GetDataOfMaterial returns. That includes the early returns
            // where the page has already been popped.
            data.Item3?.Invoke();
        }
        
        
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            ItemsList = _itemsList;
            base.ViewIsAppearing(sender, e);
        }
        
        #endregion
        
        /// <summary>
        /// Returns to the country step and clears both picked flags, so the language and vendor
        /// commands are refused until a new country is tapped. The opacity pulse is awaited before
        /// the list is rebuilt.
        /// </summary>
        private async Task ExecuteShowCountriesCommandAsync()
        {
            _step = CountryStepNumber;
            StepOfHeader = CountryStepNumber;
            _isCountryPicked = false;
            _isLanguagePicked = false;
            await ChangeOpacityAsync();
           
            IsCountrySelected = true;
            IsLanguageSelected = false;
            IsVendorSelected = false;
            SetListViewItems(CountryStepNumber);
        }
        
        /// <summary>
        /// Refused until a country has been picked. It rebuilds the language list from the
        /// _countryId stored by that earlier pick.
        /// </summary>
        private async Task ExecuteShowLanguagesCommandAsync()
        {
            if(!_isCountryPicked) return;
            _step = LanguageStepNumber;
            StepOfHeader = LanguageStepNumber;
            await ChangeOpacityAsync();
            IsCountrySelected = false;
            IsLanguageSelected = true;
            IsVendorSelected = false;
            SetListViewItems(LanguageStepNumber);
        }
        
        /// <summary>
        /// Requires both a country and a language to have been picked. The vendor list is filtered
        /// by _countryId and _languageId.
        /// </summary>
        private async Task ExecuteShowVendorsCommandAsync()
        {
            if(!_isCountryPicked || !_isLanguagePicked) return;
            _step = VendorStepNumber;
            StepOfHeader = VendorStepNumber;
            IsCountrySelected = false;
            IsLanguageSelected = false;
            IsVendorSelected = true;
            await ChangeOpacityAsync();
            SetListViewItems(VendorStepNumber);
        }
        
        private async Task ChangeOpacityAsync()
        {
            Opacity = SemiOpacity;
            await Task.Delay(OpacityDelay);
            Opacity = MaxOpacity;
        }
        
        /// <summary>
        /// From step 2 it goes back to countries, and from step 3 back to languages. At step 1
        /// nothing happens.
        /// </summary>
        private async Task ExecuteBackStepCommandAsync()
        {
            switch (_step)
            {
                case LanguageStepNumber:
                    await ExecuteShowCountriesCommandAsync();
                    break;
                
                case VendorStepNumber:
                    await ExecuteShowLanguagesCommandAsync();
                    break;
            }
        }
        
        /// <summary>
        /// Fetches the vendor document search for the material, trying local storage first. With
        /// Internet access it queries the chemical manager and caches the answer; offline with no
        /// cache it alerts and pops the page. Afterwards it requires documents and a non-empty
        /// vendor filter before showing the country step.
        /// </summary>
        private async Task GetDataOfMaterial(long materialId, long? folderId)
        {
            // Replaces any previous rows with a placeholder object while the search runs.
            ItemsList = new object();
            
            ShowLoading(CommonRes.Searching);
            
            // The cache key is built from material id and folder id (0 when null) with an empty
            // document number. The same builder names individual documents in
            // GenerateDocumentName.
            var filename = _downloadAllDocumentsManager.BuildFileName(materialId, folderId ?? 0, "");

            var requestResult = await _localStorage.GetVReportResponseAsync(filename);
            _searchVendorDocument = requestResult;
            
            if (_searchVendorDocument == null)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    requestResult = await _chemicalManager.SearchVendorDocuments(new SearchVendorDocumentRequest()
                    {
                        FolderId = folderId,
                        MaterialId = (int)materialId,
                        IsShowOwn = !IsFullSearch
                    });
                    _searchVendorDocument = requestResult;       
                    await _localStorage.SaveVReportResponseAsync(filename, _searchVendorDocument);
                }
                else
                {
                    var errorMessage = SmartSuiteRes.NoDocumentsFound;
                    
                    if(Connectivity.NetworkAccess != NetworkAccess.Internet)
                        errorMessage += $"\n{SmartSuiteRes.TryToOpenThisFolderInOnlineMode}";
                    
                    // Offline with nothing cached: hides the loader, pauses briefly, alerts, and
                    // pops the page. _searchVendorDocument stays null and no step list is ever
                    // built.
                    HideLoading();
                    await Task.Delay(50);
                    await CoreMethods.DisplayAlert(CommonRes.Alert, errorMessage, CommonRes.OK);
                    await CoreMethods.PopPageModel(false, true);
                    return;
                }
            }
            else
            {
                await Task.Delay(150);
            }
            
            // Falls back to an empty list so _filterDocuments is never null.
            _filterDocuments = _searchVendorDocument?.Documents ?? new List<Document>();
            
            // A response without documents, or with a missing or empty vendor filter, counts as no
            // result: the list is cleared, the user is alerted and the page is popped.
            if (_searchVendorDocument?.Documents == null || _searchVendorDocument.Documents.Count == 0 || 
                _searchVendorDocument.Filter?.VendorFilter == null || !_searchVendorDocument.Filter.VendorFilter.HasAny())
            {
                ItemsList = null;
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocumentsFound, CommonRes.OK);
                await CoreMethods.PopPageModel(false, true);
                HideLoading();
                return;
            }

            HideLoading();
            
            // Starts at the country step. That call may auto-select straight through to the
            // document list.
            SetListViewItems(CountryStepNumber);
        }
        
        /// <summary>
        /// Builds the rows for one step, each row unique per id and name, then decides whether the
        /// choice is already made. The method is async void, so callers such as PickMaterial and
        /// the show commands cannot await it, and anything after its first real await finishes
        /// after they return.
        /// </summary>
        private async void SetListViewItems(int step)
        {
            var listViewModels = new ObservableCollection<SmartVFilterListViewModel>();
            
            switch (step)
            {
                case CountryStepNumber:
                    IsFilterFullyFilled = false;
                    // The country step always starts again from the full response, undoing any
                    // narrower filter.
                    _filterDocuments = new List<Document>(_searchVendorDocument.Documents);
                    foreach (var document in _filterDocuments)
                    {
                        // Rows are unique by the pair of country id and code. For example, three
                        // documents with CountryId 5 and the same code yield one row.
                        if (!listViewModels.Any(x => x.Id == document.CountryId && x.Name == document.CountryCode))
                        {
                            listViewModels.Add(new SmartVFilterListViewModel()
                            {
                                MaterialId = _material.MaterialId,
                                Id = document.CountryId,
                                Name = document.CountryCode
                            });
                        }
                    }
                    break;
                
                case LanguageStepNumber:
                    IsFilterFullyFilled = false;
                    // The language step keeps only documents in the chosen country.
                    _filterDocuments = _searchVendorDocument.Documents.Where(x => x.CountryId == _countryId).ToList();
                    foreach (var document in _filterDocuments)
                    {
                        if (!listViewModels.Any(x => x.Id == document.LanguageId && x.Name == document.LanguageCode))
                        {
                            listViewModels.Add(new SmartVFilterListViewModel()
                            {
                                MaterialId = _material.MaterialId,
                                Id = document.LanguageId,
                                Name = document.LanguageCode
                            });
                        }
                    }
                    break;
                
                case VendorStepNumber:
                    IsFilterFullyFilled = true;
                    // The vendor step also requires a vendor id. Rows are unique by
                    // PreferredVendor name only, so two vendor ids that share a name give a single
                    // row carrying the first id.
                    _filterDocuments = _searchVendorDocument.Documents
                        .Where(x => x.VendorId.HasValue && x.CountryId == _countryId 
                                            && x.LanguageId == _languageId).ToList();
                    foreach (var document in _filterDocuments)
                    {
                        if (listViewModels.All(x => x.Name != document.PreferredVendor))
                        {
                            listViewModels.Add(new SmartVFilterListViewModel()
                            {
                                MaterialId = _material.MaterialId,
                                Id = (int)document.VendorId.Value >= -1 ? (int)document.VendorId.Value : 10,
                                Name = document.PreferredVendor,
                            });
                        }
                    }
                    break;
            }
            
            ItemsList = new ObservableCollection<SmartVFilterListViewModel>(listViewModels);
            
            // Auto-selection applies when one document remains, or when all remaining documents
            // share country, language and vendor (a null vendor counts as 0). With auto filter
            // off, only the single-document case passes the next check.
            if (_filterDocuments.Count == 1 || IsAllDocumentsHaveTheSameIds(_filterDocuments))
            {
                if (IsAutoFilterShouldBeUsed || _filterDocuments.Count == 1)
                {
                    if (_filterDocuments.Count > 0)
                    {
                        // The first remaining document supplies the selection shown in the header.
                        // The documents are then listed directly, skipping the remaining steps.
                        var documentOfLangCountry = _filterDocuments.First();
                        _countryId = documentOfLangCountry.CountryId;
                        _languageId = documentOfLangCountry.LanguageId;
                        SelectedCountry = documentOfLangCountry.CountryCode;
                        SelectedLanguage = documentOfLangCountry.LanguageCode;
                        SelectedVendor = documentOfLangCountry.PreferredVendor;

                        IsVendorSelected = true;

                        var count = await GetDocumentsAsync(new List<Document>(_filterDocuments));

                        // If documents were listed, the step buttons are hidden and the change
                        // button is offered instead.
                        IsStepButtonsVisible = count ? false : true;
                        IsChangeButtonVisible = IsStepButtonsVisible == false;
                    }
                    else
                    {
                        var sdsSettings = await _settingsManager.GetSdsSettingsAsync();
                        _countryId = sdsSettings.Country.Id;
                        _languageId = sdsSettings.Language.Id;
                        SelectedCountry = sdsSettings.Country.Name;
                        SelectedLanguage = sdsSettings.Language.Name;

                        var matchedDocuments = FormFilteredListOfDocuments(_countryId, _languageId);

                        var result = await GetDocumentsAsync(matchedDocuments, true);

                        IsStepButtonsVisible = result ? false : true;
                        IsChangeButtonVisible = IsStepButtonsVisible == false;
                    }

                    // Marks both steps as picked so the show commands accept later navigation
                    // after an auto-selection.
                    _isCountryPicked = true;
                    _isLanguagePicked = true;
                    IsButtonsVisible = false;
                    // With at most one document in the whole response there is nothing else to
                    // choose, so the change button is hidden and the change command falls back to
                    // going back.
                    if (_searchVendorDocument.Documents.Count <= 1)
                    {
                        IsChangeCommandCanBePerformed = false;
                        IsChangeButtonVisible = false;
                    }
                }
                else
                {
                    // More than one choice remains, so the step buttons stay and the change button
                    // is hidden.
                    IsStepButtonsVisible = true;
                    IsChangeButtonVisible = false;
                }
            }
            else
            {
                IsStepButtonsVisible = true;
                IsChangeButtonVisible = false;
            }
        }
        
        /// <summary>
        /// Counts distinct country, language and vendor ids (null vendor as 0) and requires exactly
        /// one of each. An empty list gives false. Example: two documents with country 1 and
        /// language 2 but vendors 7 and null collect vendor ids {7, 0}, so the result is false.
        /// </summary>
        private bool IsAllDocumentsHaveTheSameIds(List<Document> listOFDocuments)
        {
            var countryIds = new List<int>();
            var languagesId = new List<int>();
            var vendorIds = new List<long>();

            foreach (var document in listOFDocuments)
            {
                if(!countryIds.Contains(document.CountryId)) countryIds.Add(document.CountryId);
                if(!languagesId.Contains(document.LanguageId)) languagesId.Add(document.LanguageId);
                if(!vendorIds.Contains(document.VendorId ?? 0)) vendorIds.Add(document.VendorId ?? 0);
            }

            return countryIds.Count == 1 && languagesId.Count == 1 && vendorIds.Count == 1;
        }
        
        /// <summary>
        /// Filters the current _filterDocuments rather than the full response, so the result
        /// depends on the last step built.
        /// </summary>
        private List<Document> FormFilteredListOfDocuments(int countryId, int languageId)
        {
            var result = _filterDocuments.Where(x => x.CountryId == countryId && x.LanguageId == languageId).ToList();
            return result;
        }

        /// <summary>
        /// A filter row advances the steps through PickMaterial. Any other item is handled as a
        /// document row.
        /// </summary>
        private async Task ExecuteSelectItemCommandAsync(object obj)
        {
            if (obj is SmartVFilterListViewModel filterViewModel)
            {
                IsDocumentsVisible = false;
                await PickMaterial(filterViewModel);
            }   
            else
            {
                var item = obj as SmartVFilterPDFModel;
                await PickDocument(item);
            }
        }
        
        private async Task PickDocument(SmartVFilterPDFModel item)
        {
            Logger.Trace("Select document button clicked");

            // In SmartV mode private vendor documents are refused before anything is loaded.
            if (BL.AppContext.Mode == Mode.SmartV && item.IsPrivateVendorDocument)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.IsPrivateVendorDocumentMessage, CommonRes.OK);
                return;
            }
            
            ShowLoading(CommonRes.Loading);

            Document document = null;
            var docIndex = -1;
            // The tapped row is matched to its source document by ExternalUrl; the first match
            // wins. Its index is kept so the URL can be rewritten in place below.
            for (int i = 0; i < _filterDocuments.Count; i++)
            {
                if (_filterDocuments[i].ExternalUrl == item.ExternalURL)
                {
                    document = _filterDocuments[i];
                    docIndex = i;
                    break;
                }
            }

            // Both a valid URL and a matching document are required; otherwise an error alert is
            // shown.
            if (CheckURLValid(item.ExternalURL) && document!=null)
            {
                // A URL carrying both cn=ANY and ln=ANY is always fetched online, even if a local
                // copy exists.
                var anyDocForceLoading = item.ExternalURL.Contains("cn=ANY") && item.ExternalURL.Contains("ln=ANY");
                
                
                // Looks for a stored file under the built document name for the current UI
                // language. A non-empty result is opened locally by name.
                var documentName = await _localStorage.GetDocumentName(GenerateDocumentName(document), ApplicationSettings.UserUILanguageId);

                if (!string.IsNullOrEmpty(documentName) && !anyDocForceLoading)
                {
                    await CoreMethods.PushPageModel<WebViewPageModel>(
                        new OpenDocumentRequest() {FileName = documentName}, true);
                }
                else
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (anyDocForceLoading)
                        {
                            var settings = await _settingsManager.GetSdsSettingsAsync();
                            var newUrl = item.ExternalURL;
                            // Replaces the ANY markers with the country and language ids from the
                            // SDS settings.
                            newUrl = newUrl.Replace("cn=ANY", $"cn={settings.Country.Id}");
                            newUrl = newUrl.Replace("ln=ANY", $"ln={settings.Language.Id}");
                            item.ExternalURL = newUrl;
                            // The row and the list entry must both receive the new URL, or the
                            // ExternalUrl match above would fail the next time this row is tapped.
                            _filterDocuments[docIndex].ExternalUrl = newUrl;
                        }
                        
                        // Online opening passes the built file name and URL in a tuple, with no
                        // callback.
                        await CoreMethods.PushPageModel<WebViewPageModel>(
                            new Tuple<string, string, Action>(GenerateDocumentName(document),
                                item.ExternalURL, null), true, false);
                    }
                    else
                    {
                        // Offline and no stored copy: the document can't be shown, so the user is
                        // alerted.
                        HideLoading();
                        await CoreMethods.DisplayAlert(CommonRes.Alert,
                            SmartSuiteRes.DocumentWasntUploaded + "\n" + SmartSuiteRes.InVModeDocumentspredownloadForCurrentAppLanguageOnly,
                            CommonRes.OK);
                    }
                }
            }
            else
            {
                HideLoading();
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.UnableToGetDocUrlIncorrect, CommonRes.OK);
            }
            HideLoading();
        }

        /// <summary>
        /// Works out what the tapped row means from _step plus one: 4 is a vendor, 3 a language, 2
        /// a country. tempStep is fixed before the checks, so a single tap runs at most one block
        /// even though the blocks change _step.
        /// </summary>
        private async Task PickMaterial(SmartVFilterListViewModel filterModel)
        {
            Logger.Trace("Select Material button clicked");

            var tempStep = _step + 1;
            if (tempStep == VendorStepNumber + 1)
            {
                // Vendor rows were made unique by name, so the documents are matched by
                // PreferredVendor name within the chosen country and language.
                var listOfDocuments = _searchVendorDocument.Documents.Where(x =>
                        x.CountryId == _countryId && x.LanguageId == _languageId && x.PreferredVendor == filterModel.Name)
                    .ToList();
                
                SelectedVendor = filterModel.Name;
                var count = await GetDocumentsAsync(listOfDocuments);
                IsStepButtonsVisible = count ? false : true;
                IsChangeButtonVisible = IsStepButtonsVisible == false;
            }
            
            if (tempStep == VendorStepNumber)
            {
                await ChangeOpacityAsync();
                IsCountrySelected = false;
                IsLanguageSelected = false;
                IsVendorSelected = true;
                StepOfHeader = VendorStepNumber;
                // The language id must be stored before SetListViewItems reads it to filter
                // vendors.
                _languageId = filterModel.Id;
                SelectedLanguage = filterModel.Name;
                _isLanguagePicked = true;
                _step = tempStep;
                SetListViewItems(_step);
            }
            
            if (tempStep == LanguageStepNumber)
            {
                await ChangeOpacityAsync();
                IsCountrySelected = false;
                IsLanguageSelected = true;
                IsVendorSelected = false;
                StepOfHeader = LanguageStepNumber;
                SelectedCountry = filterModel.Name;
                // The country id must be stored before SetListViewItems reads it to filter
                // languages.
                _countryId = filterModel.Id;
                _isCountryPicked = true;
                _step = tempStep;
                SetListViewItems(_step);
            }
        }
        
        /// <summary>
        /// Turns the documents into rows sorted by Title, switches the page from filter mode to
        /// document mode, and returns whether any documents were given. An empty list only alerts
        /// when isItFastNavigation is false.
        /// </summary>
        private async Task<bool> GetDocumentsAsync(List<Document> documents, bool isItFastNavigation = false)
        {
            if (documents.HasAny())
            {
                var documentsBlocks = new ObservableCollection<SmartVFilterPDFModel>();
                foreach (var document in documents)
                {
                    var model = new SmartVFilterPDFModel()
                    {
                        Title = document.Name,
                        DocumentName = document.FileName,
                        ExternalURL = document.ExternalUrl,
                        IsCWGold = document.IsCWGold,
                        IsPrivateVendorDocument = document.IsPrivate
                    };
                    
                    documentsBlocks.Add(model);
                }

                // The chained assignment clears all four flags at once, hiding the step highlights
                // and the buttons.
                IsVendorSelected =
                    IsLanguageSelected = IsCountrySelected = IsButtonsVisible = false;
                IsDocumentsVisible = true;
                ItemsList = new ObservableCollection<SmartVFilterPDFModel>(documentsBlocks.OrderBy(u => u.Title));
                _itemsList = ItemsList;
                
                if(documentsBlocks.Count == 0) SearchingState = SearchingState.NoRecords;
            }
            else
            {
                if (!isItFastNavigation)
                    await CoreMethods.DisplayAlert(CommonRes.Alert, "Unable to get documents for this material",
                        CommonRes.OK);
            }
            
            return documents.HasAny();
        }

        /// <summary>
        /// When the change is not allowed, it behaves like the back button. Otherwise it turns auto
        /// filter off before reopening the country step, so only a single remaining document can
        /// still auto-select, and then it forces the step buttons back into view.
        /// </summary>
        private async Task ChangeSettingDocumentCommandAsync()
        {
            if (!IsChangeCommandCanBePerformed)
                PerformOnBackButtonPressedCommandAsync.Execute(null);
            else
            {
                IsAutoFilterShouldBeUsed = false;
                SearchingState = SearchingState.Result;
                ItemsList = null;
                await ExecuteShowCountriesCommandAsync();
                IsStepButtonsVisible = true;
                IsChangeButtonVisible= false;
                IsDocumentsVisible = false;
            }
        }

        /// <summary>
        /// Names a document from its material id, folder id (0 when null) and DocNo. The same name
        /// is both the local-storage lookup key and the name passed to the web view.
        /// </summary>
        private string GenerateDocumentName(Document document)
        {
            return _downloadAllDocumentsManager.BuildFileName(Convert.ToInt64(document.MaterialId), document.FolderId ?? 0,
                document.DocNo);
        }
    }
}
