/*
 * Shows one material's folders, sorted by name, and marks each folder with whether its document
 * data is already stored locally. Init loads the folders and runs the status check. Tapping a
 * folder opens it and later reruns the check, and the download command fetches documents for all
 * listed folders and then reruns it. Both commands read the material and list set by Init, and the
 * app mode picks the storage lookup and download path.
 */
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using IR.XF.Standard.Framework.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Obmevan.SmartSuite.PageModels
{
    public class ChemicalFoldersPageModel : BaseChemicalPageModel
    {
        #region Private fields

        /// <summary>
        /// Set only by Init from its init data; the other methods read its MaterialId.
        /// </summary>
        private Material _material;
        private List<Folder> _foldersList;

        #endregion

		#region Public properties

		/// <summary>
		/// Raises a change notification only when a different list instance is assigned, not when a
		/// folder inside it changes.
		/// </summary>
		public List<Folder> FoldersList { get { return _foldersList; } set { if (Equals(_foldersList, value)) return; _foldersList = value; RaisePropertyChanged(nameof(FoldersList)); } }

	    #endregion

        #region Commands

        public ICommand ItemTapCommand => SingleExecutionCommand.FromFunc<Folder>(async (model) => await ExecuteItemTapCommandAsync(model));

        public ICommand DownloadAllDocumentsInFolderCommand => SingleExecutionCommand.FromFunc(async () => await ExecuteDownloadAllDocumentsInFolderCommand());

        #endregion

		#region Init

        public ChemicalFoldersPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager, 
            ILocalStorage localStorage, IDownloadAllDocumentsManager downloadAllDocumentsManager, IServiceClient serviceClient, 
            IRiskAssessmentManager riskAssessmentManager) 
            : base(chemicalManager, settingsManager, localStorage, downloadAllDocumentsManager, serviceClient, riskAssessmentManager)
        { }

        public override async void Init(object initData)
        {
            // The init data must be a Material, or this cast throws.
            _material = (Material)initData;

            var barCodeTasks = await _chemicalManager.GetFoldersByMaterialIdAsync(_material.MaterialId);

            // Assigned before the check below because that check iterates this list.
            FoldersList = barCodeTasks.OrderBy(i => i.Name).ToList();
            await CheckIsFoldersDocumentsDownloaded();
        }

        #endregion

        #region Methods

        private async Task ExecuteItemTapCommandAsync(Folder folder)
        {
            // OpenChemical gets a callback that reruns the download-status check, so folder flags
            // can be refreshed when it calls back.
            await OpenChemical(_material, folder.FolderId, async () => await CheckIsFoldersDocumentsDownloaded());
        }

        private async Task CheckIsFoldersDocumentsDownloaded()
        {
            ShowLoading(SmartSuiteRes.WaitPleaseThreeDots);

            for (var i = 0; i < FoldersList.Count; i++)
            {
                var currentFolder = FoldersList[i];

                // In this mode each folder has its own stored response, keyed by material and
                // folder ids; otherwise the key uses only the material id and the user's UI
                // language.
                if (AppContext.Mode == Mode.IChemSafetyChina)
                {
                    var fileName = _downloadAllDocumentsManager.BuildFileName(_material.MaterialId, currentFolder.FolderId);
                    var vResponse = await _localStorage.GetVReportResponseAsync(fileName);

                    currentFolder.IsDocumentDataDownloaded = vResponse != null;
                }
                else
                {
                    var sdsName = await _localStorage.GetDocumentName(_downloadAllDocumentsManager.BuildFileName(_material.MaterialId), ApplicationSettings.UserUILanguageId);
                    currentFolder.IsDocumentDataDownloaded = !string.IsNullOrEmpty(sdsName);
                }
            }

            HideLoading();
        }

        private async Task ExecuteDownloadAllDocumentsInFolderCommand()
        {
            // Ignores the command while loading is shown, so a second download cannot start over
            // the first.
            if (IsLoading) return;
            ShowLoading(SmartSuiteRes.DocumentsDownloading);

            if (AppContext.Mode == Mode.IChemSafetyChina)
            {
                await _downloadAllDocumentsManager.DownloadAllVDocumentsFromFolders(FoldersList, 0, _material.MaterialId, isDownloadedDocumentsShouldBeSaved: true);
            }
            else
            {
                await _downloadAllDocumentsManager.DownloadAllDocumentsForChemicalMaterial(FoldersList, _material.MaterialId, CommonRes.Restricted);
            }

            // This check shows and hides its own loading indicator before the final HideLoading
            // runs.
            await CheckIsFoldersDocumentsDownloaded();
            HideLoading();
        }

        #endregion
    }
}
