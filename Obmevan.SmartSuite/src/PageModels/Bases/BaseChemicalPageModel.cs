/*
 * Opens a material's safety data document from a page model. It either routes to a filter page,
 * shows a file already stored on the device, or fetches the document's web address. OpenChemical
 * sends SmartV mode to SmartVFilterPageModel and every other mode to OpenMaterialDocumentAsync.
 * OpenMaterialDocumentAsync looks up a stored document name by file-name key and UI language. An
 * empty name falls through to DownloadDocumentFromWeb, which needs internet, asks the chemical
 * manager for the document and pushes WebViewPageModel with its external URL. When no document
 * comes back, the restricted marker is saved under the same key, so later opens take the
 * stored-name branch and alert without a network call.
 */
using System;
using System.Threading.Tasks;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using FreshMvvm;
using Xamarin.Essentials;
using Xamarin.Forms;
using IR.XF.Standard.Framework.Collections;
using IR.XF.Standard.Framework.Utils;
using Obmevan.SmartSuite.Core.Entities.Documents;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public class BaseChemicalPageModel : FormBasedViewModel
    {
        protected readonly IChemicalManager _chemicalManager;
        protected readonly ISettingsManager _settingsManager;
        protected readonly ILocalStorage _localStorage;
        protected readonly IServiceClient _serviceClient;
        protected readonly IRiskAssessmentManager _riskAssessmentManager;
        protected IDownloadAllDocumentsManager _downloadAllDocumentsManager;

        /// <summary>
        /// Resolved through Xamarin.Forms DependencyService at construction rather than injected;
        /// it supplies the folder that stored document names are joined to.
        /// </summary>
        private readonly IDocumentDownloader _documentDownloader = DependencyService.Get<IDocumentDownloader>();

        public BaseChemicalPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager,
            ILocalStorage localStorage, IDownloadAllDocumentsManager downloadAllDocumentsManager, IServiceClient serviceClient,
            IRiskAssessmentManager riskAssessmentManager)
        {
            this._chemicalManager = chemicalManager;
            this._settingsManager = settingsManager;
            this._localStorage = localStorage;
            this._downloadAllDocumentsManager = downloadAllDocumentsManager;
            this._serviceClient = serviceClient;
            this._riskAssessmentManager = riskAssessmentManager;
        }

        /// <summary>
        /// Entry point for opening a material: it only decides which screen handles it. The
        /// callback is passed along to whichever page model ends up showing the document.
        /// </summary>
        protected async Task OpenChemical(Material material, long? folderId, Action checkIsDocumentsOnPageDownloaded)
        {
            if (BL.AppContext.Mode == Core.Enums.Mode.SmartV)
            {
                // The filter page receives these three values as one init object in this order:
                // material, folder id (may be null), callback.
                var data = new Tuple<Material, long?, Action>(material, folderId,checkIsDocumentsOnPageDownloaded);
                await CoreMethods.PushPageModel<SmartVFilterPageModel>(data);
            }
            else
            {
                await OpenMaterialDocumentAsync(material.MaterialId, folderId, checkIsDocumentsOnPageDownloaded);
            }
        }

        /// <summary>
        /// The loading indicator starts after the SDS settings are read and is hidden on every exit
        /// path. The alert branches hide it themselves before returning early, and the last line
        /// covers both the download path and a successful push.
        /// </summary>
        protected async Task OpenMaterialDocumentAsync(long materialId, long? folderId, Action checkIsDocumentsOnPageDownloaded)
        {
            var msdsSettings = await this._settingsManager.GetSdsSettingsAsync();
            
            ShowLoading("Building document...");
            
            var savingPath = await this._documentDownloader.GetDocumentsPathAsync();

            // The lookup key comes from the material id alone, with the UI language as a second
            // key; a null, empty or whitespace name means nothing was stored.
            var documentName = await _localStorage.GetDocumentName(_downloadAllDocumentsManager.BuildFileName(materialId), ApplicationSettings.UserUILanguageId);

            if (string.IsNullOrWhiteSpace(documentName))
            {
                await DownloadDocumentFromWeb(materialId, folderId, msdsSettings, checkIsDocumentsOnPageDownloaded);
            }
            else
            {
                // A name matching the restricted marker, as saved by DownloadDocumentFromWeb,
                // means the document must not be shown, so only an alert appears.
                if (_downloadAllDocumentsManager.IsDocumentCantBeDisplayedDyeToStatus(documentName, CommonRes.Restricted))
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocument, CommonRes.OK);
                    
                    HideLoading();

                    return;
                }
                
                // Builds the full path, e.g. folder "/docs" and name "a.pdf" give "/docs/a.pdf".
                savingPath = $"{savingPath}/{documentName}";
                
                // A recorded name whose file is absent on disk gets an alert instead of an empty
                // viewer.
                if (!System.IO.File.Exists(savingPath))
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.DocumentWasntUploaded, CommonRes.OK);
                    
                    HideLoading();

                    return;
                }

                // Only the file name is passed; in FreshMvvm the two flags make the push modal and
                // animated.
                await CoreMethods.PushPageModel<WebViewPageModel>(new OpenDocumentRequest{FileName = documentName}, true, true);
            }

            HideLoading();
        }

        /// <summary>
        /// Offline it shows a connection alert and does nothing else; nothing is saved in that
        /// case.
        /// </summary>
        private async Task DownloadDocumentFromWeb(long materialId, long? folderId, SdsSettings msdsSettings, Action checkIsDocumentsOnPageDownloaded)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Returns a pair: Item1 is the document entry, or null when none is available, and
                // Item2 is the message shown when its URL is unusable.
                var result =
                    await this._chemicalManager.GetCorrectDocumentAsync(materialId, folderId,
                        msdsSettings.Country.Id,
                        msdsSettings.Language.Id, msdsSettings.MsdsFormat.Id, false, true);

                // Saving the restricted marker under the same key that OpenMaterialDocumentAsync
                // reads makes the next attempt stop at the stored-name check.
                if (result.Item1 == null)
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocument, CommonRes.OK);

                    await this._localStorage.SaveDocumentNameAsync(_downloadAllDocumentsManager.BuildFileName(materialId), CommonRes.Restricted, ApplicationSettings.UserUILanguageId);

                    return;
                }

                else if (BL.AppContext.Mode == Core.Enums.Mode.SmartV && result.Item1.IsCWGold)
                {
                    // In SmartV mode an IsCWGold document is also refused; its marker key adds the
                    // folder id, using 0 when the folder id is null.
                    await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.NoDocument, CommonRes.OK);
                    
                    await this._localStorage.SaveDocumentNameAsync(_downloadAllDocumentsManager.BuildFileName(materialId, folderId ?? 0), CommonRes.Restricted, ApplicationSettings.UserUILanguageId);
                    
                    return;
                }
                
                var externalUrl = result.Item1.ExternalUrl;

                // An empty URL, or one rejected by CheckURLValid, shows the server-side message
                // from Item2 instead of opening the viewer.
                if (string.IsNullOrEmpty(externalUrl) || !CheckURLValid(externalUrl))
                {
                    await CoreMethods.DisplayAlert(CommonRes.Alert, result.Item2, CommonRes.OK);
                    
                    return;
                }

                // The web view receives the file-name key, the URL and the callback in that order,
                // and is pushed modally.
                var data = new Tuple<string, string, Action>(_downloadAllDocumentsManager.BuildFileName(materialId), externalUrl, checkIsDocumentsOnPageDownloaded);
                await CoreMethods.PushPageModel<WebViewPageModel>(data, true);
            }
            else
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.IConnectionShouldBeEstablished, CommonRes.OK);
            }
        }
    }
}
