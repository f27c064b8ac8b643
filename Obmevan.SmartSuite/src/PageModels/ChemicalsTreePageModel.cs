/*
 * Browses a chemicals folder tree one level at a time, rebuilding ItemsList from a folder's child
 * folders and materials, with a ParentLevelModel back entry first whenever a parent id is known.
 * Taps are routed by item type to open a child folder, go back up, or open a material, which opens
 * a risk-assessment page in RiskAssessment mode. After each navigation the page recomputes the
 * download-all and map button flags and marks each material with whether its document is already
 * in local storage. The download and remove commands gather materials, folder lists or risk-report
 * requests for the current level or a chosen folder, walking subtrees recursively, and hand them
 * to the download manager; the branch taken depends on AppContext.Mode (GME, RiskAssessment, or
 * any other mode). _listOfTopFoldersIds and _listOfSourceFolders are filled when leaving the root
 * level, and they later choose between an all-materials query and a folder walk and also gate the
 * map button.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using FreshMvvm;
using IR.XF.Standard.Framework.Collections;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Utils;
using Newtonsoft.Json;
using ServiceStack;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    public class ChemicalsTreePageModel : BaseChemicalPageModel
    {
        #region Fields

        /// <summary>
        /// Id of the folder whose contents are in ItemsList. InitTreeAsync sets it before loading
        /// anything, and it is the default target of the download, remove and marker-refresh code
        /// and the folder SetOpenGoogleMapsButtonVisibility loads.
        /// </summary>
        private long _currFolderId = 0;
        private readonly IDeviceInfoService _deviceInfo = DependencyService.Get<IDeviceInfoService>();

        private bool _isGoogleMapsPageAvailableForThisFolder;
        private ObservableCollection<object> _itemsList;
        private Folder _currentFolder;
        /// <summary>
        /// Parent ids recorded when a folder is opened from a list without a back entry, which is
        /// the root level. If the current level's back entry points at one of these and no specific
        /// folder was requested, the GME and RiskAssessment collectors query every material instead
        /// of walking the current folder. Each id is added once.
        /// </summary>
        private List<long> _listOfTopFoldersIds = new List<long>();
        /// <summary>
        /// Ids of the folders opened directly from the root level.
        /// SetOpenGoogleMapsButtonVisibility hides the map button for any folder whose id is in
        /// this list or in _listOfTopFoldersIds.
        /// </summary>
        private List<long> _listOfSourceFolders = new List<long>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Recomputed by SetOpenGoogleMapsButtonVisibility on every child-folder navigation; change
        /// notification fires only when the value really changes.
        /// </summary>
        public bool IsGoogleMapsPageAvailableForThisFolder
        {
            get => _isGoogleMapsPageAvailableForThisFolder;
            set
            {
                if (_isGoogleMapsPageAvailableForThisFolder == value)
                    return;

                _isGoogleMapsPageAvailableForThisFolder = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Rows of the current level: an optional ParentLevelModel, then FolderModel rows, then
        /// MaterialModel rows. InitTreeAsync always assigns a new collection, so the reference
        /// check lets the change through. Many methods read index 0 to tell whether the level has a
        /// back entry; on an empty list that read throws ArgumentOutOfRangeException.
        /// </summary>
        public ObservableCollection<object> ItemsList
        {
            get => _itemsList;
            set
            {
                if (Equals(_itemsList, value))
                {
                    return;
                }
                _itemsList = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new Command is created on each read of the property; the tapped row is passed straight
        /// to ExecuteItemTapCommand.
        /// </summary>
        public ICommand ItemTapCommand => new Command<object>(ExecuteItemTapCommand);

        /// <summary>
        /// Receives the row as its parameter; ExecuteDownloadDocumentInSpecificFolder returns
        /// without doing anything for anything other than a FolderModel.
        /// </summary>
        public ICommand DownloadDocumentInSpecificFolder =>
            SingleExecutionCommand.FromFunc(async f => await ExecuteDownloadDocumentInSpecificFolder(f));

        public ICommand DownloadAllDocumentsInFolderCommand => SingleExecutionCommand.FromFunc(async () =>
            await ExecuteDownloadAllDocumentsInFolderCommand());

        public ICommand RemoveAllDocumentsFromLocalStorageAsyncCommand => SingleExecutionCommand.FromFunc(async () =>
            await ExecuteRemoveAllDocumentsFromLocalStorageAsyncCommand());

        public ICommand GoToGoogleMapsPageAsyncCommand => SingleExecutionCommand.FromFunc(async () =>
            await ExecuteGoToGoogleMapsPageAsyncCommand());

        #endregion

        #region Constructors

        /// <summary>
        /// All services go to BaseChemicalPageModel, which supplies the _chemicalManager,
        /// _localStorage, _downloadAllDocumentsManager, _settingsManager and _riskAssessmentManager
        /// fields used below.
        /// </summary>
        public ChemicalsTreePageModel(
            IChemicalManager chemicalManager,
            ISettingsManager settingsManager,
            ILocalStorage localStorage,
            IDownloadAllDocumentsManager downloadAllDocumentsManager,
            SL.IServiceClient serviceClient,
            Core.Interfaces.IRiskAssessmentManager riskAssessmentManager)
            : base(chemicalManager, settingsManager, localStorage, downloadAllDocumentsManager, serviceClient, riskAssessmentManager)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Declared async void, so the navigation framework cannot await it and its exceptions are
        /// not returned to a caller. It loads the root folder named "Enterprise"; if none is found,
        /// ItemsList stays null. Passing default as the parent id builds the root level without a
        /// back entry, which is what later marks it as the root. The download-all button therefore
        /// starts hidden, and no document markers are checked here.
        /// </summary>
        public override async void Init(object initData)
        {
            Folder folder =
                await _chemicalManager.GetRootFolder("Enterprise");

            if (folder == null)
                return;

            await InitTreeAsync(folder.FolderId, default);
            SetDownloadAllButtonVisibility();
        }

        /// <summary>
        /// Runs when a pushed page returns. In RiskAssessment mode, returned RiskAssessmentData
        /// replaces the data on the first MaterialModel row with the same TableId, so the row shows
        /// the edits without reloading the folder. Other modes and other return types are ignored.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            if (AppContext.Mode == Mode.RiskAssessment)
            {
                if (returnedData is RiskAssessmentData newRiskAssessmentData)
                {
                    var currentRAMaterialModel = ItemsList.Where(x => (x is MaterialModel ma && ma.RiskAssessmentData != null && ma.RiskAssessmentData.TableId == newRiskAssessmentData.TableId)).FirstOrDefault();

                    if (currentRAMaterialModel != null)
                    {
                        ((MaterialModel)currentRAMaterialModel).RiskAssessmentData = newRiskAssessmentData;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Dispatches on the row's runtime type. A FolderModel opens with its parent id so the new
        /// level gets a back entry, a MaterialModel opens the chemical, and a ParentLevelModel goes
        /// up one level.
        /// </summary>
        private void ExecuteItemTapCommand(object model)
        {
            new IR.XF.Standard.Framework.Utils.Switch(model)
                .Case<FolderModel>(async (_) =>
                    await OpenChildFolderAsync(((FolderModel) model).Folder.FolderId,
                        ((FolderModel) model).Folder.ParentFolderId))
                .Case<MaterialModel>(async (_) => await OpenChemicalAsync((MaterialModel) model))
                .Case<ParentLevelModel>(async (_) =>
                    await OpenParentFolderAsync(((ParentLevelModel) model).FolderId));
        }

        /// <summary>
        /// Loads the target folder to learn its own parent id, then opens it like a child; at the
        /// root that parent id is null, so no back entry is added and the root state returns.
        /// </summary>
        private async Task OpenParentFolderAsync(long folderId)
        {
            Logger.Info($"Openning folder '{folderId}'");

            Folder folder = await _chemicalManager.GetFolderById(folderId);
            await OpenChildFolderAsync(folder.FolderId, folder.ParentFolderId);
            SetDownloadAllButtonVisibility();
            await CheckIsChemicalDocumentDownloaded(folderId);
        }

        /// <summary>
        /// In RiskAssessment mode it pushes the assessment page with the row's data, and
        /// ReverseInit later applies any returned data. Otherwise the base OpenChemical receives
        /// the current folder id and a callback that re-checks downloaded documents for that
        /// folder.
        /// </summary>
        private async Task OpenChemicalAsync(MaterialModel model)
        {
            if (AppContext.Mode == Mode.RiskAssessment)
            {
                Logger.Info($"Openning risk assessment '{model.RiskAssessmentData.ToJson()}' from folder '{_currFolderId}' ");

                await CoreMethods.PushPageModel<ChemicalRiskAssessmentPageModel>(model.RiskAssessmentData);
            }
            else
            {
                Logger.Info($"Openning material '{model.Material.ToJson()}' from folder '{_currFolderId}' ");
                await OpenChemical(model.Material, _currFolderId,
                    async () => { await CheckIsChemicalDocumentDownloaded(_currFolderId); });
            }
        }

        /// <summary>
        /// Bookkeeping runs only when leaving a level whose first row is not a back entry and the
        /// folder has a parent. Example: at the root, tapping folder 5 with parent 1 adds 1 to
        /// _listOfTopFoldersIds and 5 to _listOfSourceFolders, while deeper taps add nothing. The
        /// order matters: ItemsList[0] must be read before InitTreeAsync replaces it, and the flag
        /// and marker methods after it rely on the new list and the new _currFolderId.
        /// </summary>
        private async Task OpenChildFolderAsync(long folderId, long? parentFolderId)
        {
            if (!(ItemsList[0] is ParentLevelModel) && parentFolderId != null)
            {
                if (!_listOfTopFoldersIds.Contains(parentFolderId.Value))
                {
                    _listOfTopFoldersIds.Add(parentFolderId.Value);
                }

                if (!_listOfSourceFolders.Contains(folderId))
                {
                    _listOfSourceFolders.Add(folderId);
                }
            }

            await InitTreeAsync(folderId, parentFolderId);
            SetDownloadAllButtonVisibility();
            await SetOpenGoogleMapsButtonVisibility(folderId);
            await CheckIsChemicalDocumentDownloaded(folderId);
        }

        /// <summary>
        /// _currFolderId is set first. Rows are added as back entry, then folders, then materials,
        /// so index 0 is a ParentLevelModel exactly when a parent id was given. The old collection
        /// is cleared before a new one is assigned.
        /// </summary>
        private async Task InitTreeAsync(long folderId, long? parentFolderId)
        {
            _currFolderId = folderId;

            var itemsList = new List<object>();

            if (parentFolderId.HasValue)
            {
                itemsList.Add(new ParentLevelModel {FolderId = parentFolderId.Value});
            }

            itemsList.AddRange((await GetAllChildFolders(folderId)));
            itemsList.AddRange(await GetAllChildMaterials(folderId));

            ItemsList?.Clear();
            ItemsList = new ObservableCollection<object>(itemsList);
        }

        /// <summary>
        /// Child folders come from the chemical manager as DTOs and are mapped to FolderModel
        /// through the mapper.
        /// </summary>
        private async Task<IEnumerable<FolderModel>> GetAllChildFolders(long folderId)
        {
            List<FolderModelDTO> response = await _chemicalManager.GetChildsFolderModelById(folderId);
            return mapper.Map<IEnumerable<FolderModelDTO>, IEnumerable<FolderModel>>(response);
        }

        /// <summary>
        /// RiskAssessment mode builds each MaterialModel from a risk-assessment result through its
        /// constructor; every other mode maps the material DTOs through the mapper.
        /// </summary>
        private async Task<IEnumerable<MaterialModel>> GetAllChildMaterials(long folderId)
        {
            if (AppContext.Mode == Mode.RiskAssessment)
            {
                var response = await _chemicalManager.GetRiskAssessmentMaterialsByFolderIdAsync(folderId);
                return new List<MaterialModel>(response.Select((i) => new MaterialModel(i)));
            }
            else
            {
                List<MaterialModelDTO> response = await _chemicalManager.GetMaterialsByFolderIdAsync(folderId);
                return mapper.Map<IEnumerable<MaterialModelDTO>, IEnumerable<MaterialModel>>(response);
            }
        }

        /// <summary>
        /// Visible only below the root (first row is a back entry) and only when Xamarin.Essentials
        /// reports full Internet access at the moment of the call.
        /// </summary>
        private void SetDownloadAllButtonVisibility()
        {
            IsDownloadAllDocumentsButtonVisible = 
                (ItemsList.Count > 0 && ItemsList[0] is ParentLevelModel) 
                && Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
        
        /// <summary>
        /// Stores the current folder from local storage in _currentFolder, which the map command
        /// uses later. The argument receives the id of the folder just opened. The button shows
        /// only when folder management is allowed, the folder is not named "UNFILED", the id is not
        /// in either root-level list, and the permission is EditMaterialsOnly or EditOnly.
        /// </summary>
        private async Task SetOpenGoogleMapsButtonVisibility(long? parentFolderId)
        {
            _currentFolder = await _localStorage.GetFolderById(_currFolderId);

            IsGoogleMapsPageAvailableForThisFolder =
                ApplicationSettings.IsManageFoldersAllowed
                && !_currentFolder.Name.Equals("UNFILED")
                && parentFolderId != null
                && !_listOfTopFoldersIds.Contains(parentFolderId.Value)
                && !_listOfSourceFolders.Contains(parentFolderId.Value)
                && (_currentFolder.Permission == FolderPermissionEnum.EditMaterialsOnly
                    || _currentFolder.Permission == FolderPermissionEnum.EditOnly);
        }

        /// <summary>
        /// Sets IsDocumentDataDownloaded on each material row, but only below the root; at the root
        /// no row changes. GME looks up a stored report under a file name built from the material
        /// id and this folder id. RiskAssessment rows that have data are checked by their
        /// serialized report request, and non-empty bytes count as downloaded. Every other row is
        /// checked by a document name under a material-only file name and the UI language, and that
        /// includes RiskAssessment rows without data.
        /// </summary>
        private async Task CheckIsChemicalDocumentDownloaded(long folderId)
        {
            ShowLoading(SmartSuiteRes.WaitPleaseThreeDots);

            // One helper page model is reused for all rows; InitializeDataExternally reloads it
            // per row so GenerateRequestForReport reflects that row. Its JSON is the local-storage
            // key.
            ChemicalRiskAssessmentPageModel tempChemicalRiskPageObject = new ChemicalRiskAssessmentPageModel(_chemicalManager, _riskAssessmentManager, _settingsManager, _localStorage);
            
            for (int i = 0; i < ItemsList.Count; i++)
            {
                if (ItemsList[i] is MaterialModel material 
                    && ItemsList[0] is ParentLevelModel)
                {
                    if (AppContext.Mode == Mode.GME)
                    {
                        var tempVendorModel = await _localStorage.GetVReportResponseAsync(_downloadAllDocumentsManager.BuildFileName(material.Material.MaterialId, folderId));

                        if (tempVendorModel is null)
                        {
                            material.IsDocumentDataDownloaded = false;
                        }
                        else
                        {
                            material.IsDocumentDataDownloaded = true;
                        }
                    }
                    else if(AppContext.Mode == Mode.RiskAssessment 
                        && material.RiskAssessmentData != null)
                    {
                        await tempChemicalRiskPageObject.InitializeDataExternally(material.RiskAssessmentData);

                        byte[] tempRiskReportInfo = await _localStorage
                            .GetRiskReportAsync(JsonConvert.SerializeObject(tempChemicalRiskPageObject.GenerateRequestForReport()));

                        if (tempRiskReportInfo is null || tempRiskReportInfo.Length == 0)
                        {
                            material.IsDocumentDataDownloaded = false;
                        }
                        else
                        {
                            material.IsDocumentDataDownloaded = true;
                        }
                    }
                    else
                    {
                        var tempDocName =  await _localStorage
                            .GetDocumentName(_downloadAllDocumentsManager.BuildFileName(material.Material.MaterialId), ApplicationSettings.UserUILanguageId);

                        material.IsDocumentDataDownloaded = !string.IsNullOrEmpty(tempDocName);
                    }
                }
            }

            HideLoading();
        }
        
        /// <summary>
        /// Ignored while loading, and nothing happens unless the user confirms. GME removes by the
        /// parallel folder and material lists from GetListOfFoldersAndIds, RiskAssessment removes
        /// by report requests, and other modes remove by material ids collected from the current
        /// rows and their subfolders. Markers are re-read afterwards.
        /// </summary>
        private async Task ExecuteRemoveAllDocumentsFromLocalStorageAsyncCommand()
        {
            if (IsLoading)
            {
                return;
            }

            if (await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.AreUSureUWantToDeleteAllDocuments,
                CommonRes.OK, CommonRes.Cancel))
            {
                ShowLoading(SmartSuiteRes.DocumentsDeleting);

                if (AppContext.Mode == Mode.GME)
                {
                    var tempListOfFolders = await GetListOfFoldersAndIds();
                    await _downloadAllDocumentsManager.RemoveAllVDocksFromLocalStorage(tempListOfFolders.Item1, tempListOfFolders.Item2);
                }
                else if(AppContext.Mode == Mode.RiskAssessment)
                {
                    var allRequests = await GetAllRiskReportRequests();
                    await _downloadAllDocumentsManager.RemoveAllRaReportsFromLocalStorage(allRequests);
                }
                else
                {
                    var listOfMaterialIds = await GetAllMaterialIds(ItemsList);
                    await _downloadAllDocumentsManager.RemoveGMEDocksFromLocalStorage(listOfMaterialIds);
                    // A fixed 3000 ms pause in this branch only, before the markers are re-read.
                    await Task.Delay(3000);
                }

                await CheckIsChemicalDocumentDownloaded(_currFolderId);
                HideLoading();
            }
        }
        
        /// <summary>
        /// The loading indicator shows before the question. DisplayAlert returns true when Keep is
        /// chosen and false for Update, and that value is passed through unchanged. GME always asks
        /// with a count of 1000. The other branches pass the real number below the root (for
        /// example 12 materials gives 12) and 1000 at the root.
        /// </summary>
        private async Task ExecuteDownloadAllDocumentsInFolderCommand()
        {
            if (IsLoading)
            {
                return;
            }

            ShowLoading(SmartSuiteRes.DocumentsDownloading);

            var isAllShouldBeDownloaded =
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.DownloadAllDocumentsModeQuestion, CommonRes.Keep, CommonRes.Update);

            if (AppContext.Mode == Mode.GME)
            {
                var listOfFoldersAndId = await GetListOfFoldersAndIds();

                if (await AskUserIsDownloadOfDocumentsShouldBePerformed(1000))
                {
                    await _downloadAllDocumentsManager.DownloadAllVDocuments(listOfFoldersAndId.Item1,
                        listOfFoldersAndId.Item2,
                        isAllShouldBeDownloaded);
                }
            }
            else if (AppContext.Mode == Mode.RiskAssessment)
            {
                var allRequests = await GetAllRiskReportRequests();

                if (await AskUserIsDownloadOfDocumentsShouldBePerformed(ItemsList[0] is ParentLevelModel ? allRequests.Count : 1000))
                {
                    await _downloadAllDocumentsManager.DownloadAllRiskReports(allRequests, isAllShouldBeDownloaded);
                }
            }
            else
            {
                var materials = await GetListOfMaterials(ItemsList);

                if (await AskUserIsDownloadOfDocumentsShouldBePerformed(ItemsList[0] is ParentLevelModel ? materials.Count : 1000))
                {
                    await _downloadAllDocumentsManager.DownloadDocumentsForAllChemicals(materials, CommonRes.Restricted,
                        isAllShouldBeDownloaded);
                }
            }
            
            await CheckIsChemicalDocumentDownloaded(_currFolderId);
            HideLoading();
        }

        /// <summary>
        /// Works on the tapped FolderModel's subtree rather than the current level, and it skips
        /// the count confirmation. Afterwards the markers are refreshed for the current folder, not
        /// the tapped one.
        /// </summary>
        private async Task ExecuteDownloadDocumentInSpecificFolder(object item)
        {
            if (IsLoading || !(item is FolderModel folder))
            {
                return;
            }

            ShowLoading(SmartSuiteRes.DocumentsDownloading);

            var isAllShouldBeDownloaded =
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.DownloadAllDocumentsModeQuestion, CommonRes.Keep, CommonRes.Update);

            if (AppContext.Mode == Mode.GME)
            {
                var listOfFoldersAndId = await GetListOfFoldersAndIds(folder.Folder.FolderId);

                await _downloadAllDocumentsManager.DownloadAllVDocuments(listOfFoldersAndId.Item1,
                    listOfFoldersAndId.Item2,
                    isAllShouldBeDownloaded);
            }
            else if (AppContext.Mode == Mode.RiskAssessment)
            {
                var allRequests = await GetAllRiskReportRequests(folder.Folder.FolderId);

                await _downloadAllDocumentsManager.DownloadAllRiskReports(allRequests, isAllShouldBeDownloaded);
            }
            else
            {
                List<Material> listOfAllMaterials = new List<Material>();

                listOfAllMaterials.AddRange(await GetAllMaterialsFromFolderRecursively(folder.Folder.FolderId));

                await _downloadAllDocumentsManager.DownloadDocumentsForAllChemicals(listOfAllMaterials, CommonRes.Restricted,
                    isAllShouldBeDownloaded);
            }

            await CheckIsChemicalDocumentDownloaded(_currFolderId);
            HideLoading();
        }

        /// <summary>
        /// Flattens rows into materials: material rows as they are, folder rows expanded through
        /// the recursive walk, back entries skipped. A material reached through several folders is
        /// listed once per occurrence.
        /// </summary>
        private async Task<List<Material>> GetListOfMaterials(ObservableCollection<object> itemsList)
        {
            List<Material> listOfAllMaterials = new List<Material>();

            for (var i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i] is MaterialModel material)
                {
                    listOfAllMaterials.Add(material.Material);
                }
                else if (itemsList[i] is FolderModel folder)
                {
                    listOfAllMaterials.AddRange(await GetAllMaterialsFromFolderRecursively(folder.Folder.FolderId));
                }
            }

            return listOfAllMaterials;
        }

        /// <summary>
        /// Returns parallel lists, where Item1[n] holds the folders of material Item2[n]. In the
        /// top-level case, with no specific folder, every material from FilterMaterialsAsync (up to
        /// 100000) is paired with its real folders. Otherwise the target is the given id when above
        /// 0, and _currFolderId in every other case, 0 included. Example: a request for folder 7
        /// collects folder 7's subtree, and each entry then becomes a stub holding only FolderId 7.
        /// </summary>
        private async Task<System.Tuple<List<List<Folder>>, List<long>>> GetListOfFoldersAndIds(long specificFolderId = -1)
        {
            var tempListOfFoldersLists = new List<List<Folder>>();
            var tempListOfMaterialId = new List<long>();
            var isDocumentsDownloadingForSpecificFolder = false;

            ObservableRangeCollection<MaterialModel> tempFilteredChemicalsList;

            if (ItemsList[0] is ParentLevelModel parentFolder
                && _listOfTopFoldersIds.Contains(parentFolder.FolderId)
                && specificFolderId < 0)
            {
                tempFilteredChemicalsList = await GetCollectionOfMaterialModels();
            }
            else
            {
                tempFilteredChemicalsList = await GetCollectionOfMaterialModels(specificFolderId > 0 ? specificFolderId : _currFolderId);
                isDocumentsDownloadingForSpecificFolder = true;
            }
            // If GetCollectionOfMaterialModels returned null, comparing i with a null count is
            // false, so the loop is skipped and both lists stay empty.
            for (int i = 0; i < tempFilteredChemicalsList?.Count; i++)
            {
                var tempListOfMaterialFolders = 
                    await _chemicalManager.GetFoldersByMaterialIdAsync(tempFilteredChemicalsList[i].Material.MaterialId);
                
                tempListOfFoldersLists.Add(new List<Folder>(tempListOfMaterialFolders));

                tempListOfMaterialId.Add(tempFilteredChemicalsList[i].Material.MaterialId);
            }
            
            //NOTE: When we need to download free documents for specific folder '_listOfTopFoldersIds' doesn't contain this particular folder.
            // So, we have to get all materials which are in this specific folder
            if (isDocumentsDownloadingForSpecificFolder)
            {
                // Replaces each real folder list with a single new Folder that carries only the
                // target id.
                for (int i = 0; i < tempListOfFoldersLists.Count; i++)
                {
                    tempListOfFoldersLists[i] = new List<Folder>();
                    Folder tempFolder = new Folder() {FolderId = specificFolderId > 0 ? specificFolderId : _currFolderId}; 
                    tempListOfFoldersLists[i].Add(tempFolder);
                }

                // After the stubs, materials from each child folder subtree of the target folder are appended,
                // with one stub list per material. Item1 and Item2 stay index-aligned: the folder
                // list at index n belongs to the material id at index n.
                var tempChildItems = specificFolderId > 0
                    ? (await GetAllChildFolders(specificFolderId)).Cast<object>().ToList()
                    : ItemsList.ToList();

                // Without a specific folder, the current rows are scanned; only FolderModel rows
                // are walked, and back entries and material rows are passed over.
                for (int i = 0; i < tempChildItems.Count; i++)
                {
                    if (tempChildItems[i] is FolderModel model)
                    {
                        // Unlike the first pass, each stub here carries the id of the folder the
                        // material sits in, not the target folder. The recursion is depth-first: a
                        // folder's materials come before its subfolders' materials.
                        async Task GetAllMaterialsFromSpecificFolder(long folderId)
                        {
                            var allFolders = await GetAllChildFolders(folderId);

                            var allFoldersList = allFolders.ToArray();

                            var tempAllMaterialsResponse = await GetAllChildMaterials(folderId);

                            var tempListOfMaterials = tempAllMaterialsResponse.ToList();

                            for (int j = 0; j < tempListOfMaterials.Count; j++)
                            {
                                tempListOfMaterialId.Add(tempListOfMaterials[j].Material.MaterialId);
                                var folder = new Folder() {FolderId = folderId};
                                tempListOfFoldersLists.Add(new List<Folder>());
                                tempListOfFoldersLists[tempListOfFoldersLists.Count - 1].Add(folder);
                            }

                            for (var k = 0; k < allFoldersList.Length; k++)
                            {
                                await GetAllMaterialsFromSpecificFolder(allFoldersList[k].Folder.FolderId);
                            }
                        }

                        await GetAllMaterialsFromSpecificFolder(model.Folder.FolderId);
                    }
                }
            }
            
            return new System.Tuple<List<List<Folder>>, List<long>>(tempListOfFoldersLists,
                tempListOfMaterialId);
        }

        /// <summary>
        /// The search for up to 100000 risk-assessment materials always runs, but its result is
        /// used only in the top-level case, and there rows without data are dropped. Otherwise the
        /// target subtree is walked, using the same id choice as GetListOfFoldersAndIds. A request
        /// is generated for every data item and kept only when IsUserCanGetRAReport is true after
        /// that item's initialization.
        /// </summary>
        private async Task<List<RiskAssessmentReportRequest>> GetAllRiskReportRequests(long specificFolderId = -1)
        {
            List<RiskAssessmentReportRequest> tempRiskRequestsList = new List<RiskAssessmentReportRequest>();
            var response = await _chemicalManager.SearchRiskAssessmentMaterialsByNameAsync(0, 100000, string.Empty);
            var allRiskData = new List<RiskAssessmentData>();

            if (ItemsList[0] is ParentLevelModel parentFolder
                && _listOfTopFoldersIds.Contains(parentFolder.FolderId)
                && specificFolderId < 0)
            {
                allRiskData = GetAllRiskReportsFromMaterials(response.Select(i => new MaterialModel(i)).Where(x => x.RiskAssessmentData != null).ToArray());
            }
            else
            {
                allRiskData = await GetAllRiskReportsFromFolderRecursively(specificFolderId > 0 ? specificFolderId : _currFolderId);
            }

            ChemicalRiskAssessmentPageModel tempChemicalRiskPageObject = new ChemicalRiskAssessmentPageModel(_chemicalManager, _riskAssessmentManager, _settingsManager, _localStorage);

            for (int i = 0; i < allRiskData.Count; i++)
            {
                await tempChemicalRiskPageObject.InitializeDataExternally(allRiskData[i]);

                var request = tempChemicalRiskPageObject.GenerateRequestForReport();

                if (tempChemicalRiskPageObject.IsUserCanGetRAReport)
                {
                    tempRiskRequestsList.Add(request);
                }
            }

            return tempRiskRequestsList;
        }

        /// <summary>
        /// With -1, all materials (up to 100000) are returned, or null when the response has none.
        /// Any other id returns the recursive subtree of that folder, possibly empty but never
        /// null.
        /// </summary>
        private async Task<ObservableRangeCollection<MaterialModel>> GetCollectionOfMaterialModels(long specificFolderId = -1)
        {
            if (specificFolderId < 0)
            {
                var tempMaterialsResponse = await _chemicalManager.FilterMaterialsAsync(0, 100000, "");

                if (tempMaterialsResponse.HasAny())
                {
                    return new ObservableRangeCollection<MaterialModel>(mapper
                        .Map<IEnumerable<MaterialModelDTO>, IEnumerable<MaterialModel>>(tempMaterialsResponse));
                }
            }
            else
            {
                return new ObservableRangeCollection<MaterialModel>(await GetAllMaterialModelsFromFolderRecursively(specificFolderId));
            }

            return null;
        }

        /// <summary>
        /// Returns material ids in the same order as GetListOfMaterials, duplicates included.
        /// </summary>
        private async Task<List<long>> GetAllMaterialIds(ObservableCollection<object> itemsList)
        {
            var tempMaterialsList = await GetListOfMaterials(itemsList);
            var tempListOfMaterialIds = new List<long>();

            if (tempMaterialsList != null)
            {
                for (var i = 0; i < tempMaterialsList.Count; i++)
                {
                    tempListOfMaterialIds.Add(tempMaterialsList[i].MaterialId);
                }
            }

            return tempListOfMaterialIds;
        }

        /// <summary>
        /// Keeps the input order and leaves out models whose RiskAssessmentData is null.
        /// </summary>
        private List<RiskAssessmentData> GetAllRiskReportsFromMaterials(MaterialModel[] models)
        {
            List<RiskAssessmentData> tempRiskReports = new List<RiskAssessmentData>();

            for (int i = 0; i < models.Length; i++)
            {
                if (models[i].RiskAssessmentData != null)
                {
                    tempRiskReports.Add(models[i].RiskAssessmentData);
                }
            }

            return tempRiskReports;
        }

        /// <summary>
        /// Depth-first and pre-order: the folder's own materials come first, then each child
        /// subtree in the order the child folders are returned. Each folder costs one folder query
        /// and one material query, and the recursion goes as deep as the folder nesting.
        /// </summary>
        private async Task<List<Material>> GetAllMaterialsFromFolderRecursively(long folderId)
        {
            var tempListOfMaterials = new List<MaterialModel>();

            var allFolders = (await GetAllChildFolders(folderId)).ToList();

            tempListOfMaterials.AddRange((await GetAllChildMaterials(folderId)).ToList());

            var listOfMaterialsToReturn = new List<Material>();

            for (var i = 0; i < tempListOfMaterials.Count; i++)
            {
                listOfMaterialsToReturn.Add(tempListOfMaterials[i].Material);
            }

            if (allFolders.Count > 0)
            {
                for (var i = 0; i < allFolders.Count; i++)
                {
                    listOfMaterialsToReturn.AddRange(
                        await GetAllMaterialsFromFolderRecursively(allFolders[i].Folder.FolderId));
                }
            }

            return listOfMaterialsToReturn;
        }

        /// <summary>
        /// The same walk as GetAllMaterialsFromFolderRecursively, but every material contributes
        /// its RiskAssessmentData as it is, null included.
        /// </summary>
        private async Task<List<RiskAssessmentData>> GetAllRiskReportsFromFolderRecursively(long folderId)
        {
            var tempListOfMaterials = new List<MaterialModel>();

            var allFolders = (await GetAllChildFolders(folderId)).ToList();

            tempListOfMaterials.AddRange((await GetAllChildMaterials(folderId)).ToList());

            var listOfRAToReturn = new List<RiskAssessmentData>();

            for (var i = 0; i < tempListOfMaterials.Count; i++)
            {
                listOfRAToReturn.Add(tempListOfMaterials[i].RiskAssessmentData);
            }

            if (allFolders.Count > 0)
            {
                for (var i = 0; i < allFolders.Count; i++)
                {
                    listOfRAToReturn.AddRange(await GetAllRiskReportsFromFolderRecursively(allFolders[i].Folder.FolderId));
                }
            }

            return listOfRAToReturn;
        }

        /// <summary>
        /// The same walk again, returning the MaterialModel objects themselves so callers keep both
        /// the material and its RiskAssessmentData.
        /// </summary>
        private async Task<List<MaterialModel>> GetAllMaterialModelsFromFolderRecursively(long folderId)
        {
            var tempListOfMaterials = new List<MaterialModel>();

            var allFolders = (await GetAllChildFolders(folderId)).ToList();

            tempListOfMaterials.AddRange((await GetAllChildMaterials(folderId)).ToList());

            var listOfMaterialModelsToReturn = new List<MaterialModel>();

            for (var i = 0; i < tempListOfMaterials.Count; i++)
            {
                listOfMaterialModelsToReturn.Add(tempListOfMaterials[i]);
            }

            if (allFolders.Count > 0)
            {
                for (var i = 0; i < allFolders.Count; i++)
                {
                    listOfMaterialModelsToReturn.AddRange(await GetAllMaterialModelsFromFolderRecursively(allFolders[i].Folder.FolderId));
                }
            }

            return listOfMaterialModelsToReturn;
        }

        /// <summary>
        /// It registers two alert callbacks with the device-info service, a plain notice and a
        /// question about opening settings that returns the user's choice, then asks whether geotag
        /// permission is granted. Any exception from that check counts as denied. With permission,
        /// a read-only folder is blocked only when it has neither longitude nor latitude; for
        /// example, longitude null with latitude set still navigates. The map page is pushed
        /// modally with _currentFolder, which SetOpenGoogleMapsButtonVisibility loaded. Navigation
        /// errors show their message and then their stack trace as two alerts.
        /// </summary>
        public async Task ExecuteGoToGoogleMapsPageAsyncCommand()
        {
            bool result = false;

            try
            {
                _deviceInfo.SetErrorMessageMethod(async () =>
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert,
                        SmartSuiteRes.ThisFunctionCanBeUsedWithoutFullAccess, CommonRes.OK);
                }, async () =>
                {
                    return await CoreMethods.DisplayAlert(CommonRes.Alert,
                        SmartSuiteRes.ThisFunctionCanBeUsedWithoutFullAccess + "\n" +
                        SmartSuiteRes.ShouldWeNavigateToSettingsToEnableGeotag,
                        CommonRes.OK, CommonRes.Cancel);
                });

                result = await _deviceInfo.IsGeoTagPermissionsProvided();
            }
            catch (System.Exception)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.ThisFunctionCanBeUsedWithoutFullAccess,
                    CommonRes.OK);
                result = false;
            }

            if (result)
            {
                try
                {
                    if (_currentFolder.IsReadOnly)
                    {
                        if (!_currentFolder.Longitude.HasValue)
                        {
                            if (!_currentFolder.Latitude.HasValue)
                            {
                                await CoreMethods.DisplayAlert(CommonRes.Warning,
                                    SmartSuiteRes.ThisFolderDoesntHaveSetLocation,
                                    CommonRes.OK);
                                return;
                            }
                        }
                    }

                    await CoreMethods.PushPageModel<GoogleMapsPageModel>(_currentFolder, true);
                }
                catch (System.Exception ex)
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, ex.Message,
                        CommonRes.OK);
                    await CoreMethods.DisplayAlert(CommonRes.Alert, ex.StackTrace,
                        CommonRes.OK);
                }
            }
            else
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.ThisFunctionCanBeUsedWithoutFullAccess,
                    CommonRes.OK);
            }
        }
        

        #endregion
    }


}
