/*
 * Business-layer facade over chemical and material data that sends each call either to local
 * storage or to the remote service client. Folder, material, hazard-rating and risk-assessment
 * lookups read only local storage. Name searches, document lists, vendor document searches and
 * reports go to the service, and non-OK responses become empty results or tuples carrying an error
 * text. Task lists and single documents use both: service results are saved locally, so later
 * calls or calls made without internet can be answered from storage. Document links pass through
 * CorrectURL, which rewrites country and language query values and appends mode-specific
 * parameters.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.SL.Enums;
using Xamarin.Forms;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using IR.XF.Standard.Framework.Interfaces.Logger;
using IR.XF.Standard.Framework.Utils;
using Xamarin.Essentials;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using System.Text.RegularExpressions;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Interfaces;
using Material = Obmevan.SmartSuite.Core.Entities.Material;

namespace Obmevan.SmartSuite.BL.Managers
{
    public class ChemicalManager : IChemicalManager
    {
        private readonly SL.IServiceClient _serviceClient;
        private readonly Database.Interfaces.ILocalStorage _localStorage;
        private readonly ILogger _logger;

        public ChemicalManager(Database.Interfaces.ILocalStorage localStorage, SL.IServiceClient serviceClient)
        {
            // The logger is resolved through the Xamarin.Forms DependencyService, so an
            // ILogManager implementation must be registered before this manager is constructed.
            _logger = DependencyService.Get<ILogManager>().GetLog("D:\\Work\\smartsuite\\SmartSuite\\Obmevan.SmartSuite.BL\\Managers\\ChemicalsManager.cs");
            _localStorage = localStorage;
            _serviceClient = serviceClient;
        }

        public async Task<bool> IsUserDataDownloaded()
        {
            return await _localStorage.IsUserDataDownloaded();
        }

        public async Task<List<Material>> GetAllMaterialsAsync()
        {
            return await _localStorage.GetAllMaterialsAsync();
        }

        public async Task<ListResult<Material>> SearchMaterialsByNameAsync(
            string searchString,
            int pageNumber,
            int pageSize)
        {
            // A failed call and a search with no matching rows both yield a new, empty ListResult,
            // so callers cannot tell them apart.
            var materials = await _serviceClient.SearchMaterialsByNameAsync(searchString, pageNumber, pageSize);
            return materials.Status == GeneralResponseStatus.OK && materials.Result.Rows.HasAny() ?
                materials.Result :
                new ListResult<Material>();
        }

        public async Task<Tuple<List<Document>, string>> GetDocumentsAsync(long materialId, long? folderId, string vendorGroup, int countryId, int languageId, bool hideGold, bool showOnlyGold)
        {
            // The service takes languageId before countryId, the reverse of this method's
            // parameter order, so the two are passed in swapped positions to line them up.
            var documents =
                await _serviceClient.GetDocumentsAsync(materialId, folderId, vendorGroup, languageId, countryId, hideGold, showOnlyGold);
            // On OK the error slot is an empty string. Otherwise the document list is null and the
            // service's error message is returned, so callers must null-check the list before
            // reading it.
            return documents.Status == GeneralResponseStatus.OK ?
                new Tuple<List<Document>, string>(documents.Result.Rows, string.Empty) :
                new Tuple<List<Document>, string>(null, documents.ErrorMessage);
        }

        public async Task<List<MaterialModelDTO>> FilterMaterialsAsync(int skip, int count, string name = null)
        {
            return await _localStorage.FilterMaterialsAsync(skip, count, name);
        }

        public async Task<List<FolderDocumentMaterialReference>> GetFoldersToMaterialsReferencesAsync()
        {
            return await _localStorage.GetFoldersToMaterialsReferencesAsync();
        }

        public async Task<List<MaterialModelDTO>> GetMaterialsByFolderIdAsync(long folderId)
        {
            return await _localStorage.GetMaterialsByFolderIdAsync(folderId);
        }

        public async Task<List<NewTask>> GetTasksListAsync()
        {
            var tasks = await _localStorage.GetTasksListAsync();
            // The local cache wins whenever it holds any task. The service is asked only when the
            // cache is empty.
            if (tasks.HasAny())
            {
                return AutoMapper.Mapper.Map<List<NewTask>>(tasks);
            }

            var response = await _serviceClient.GetTasksListAsync();
            if (response.Status == GeneralResponseStatus.OK)
            {
                // Only the returned list is sorted by name. The cache receives response.Result in
                // the order the service sent it.
                var newTasks = response.Result.OrderBy(i => i.Name).ToList();
                await _localStorage.SaveTasksAsync(AutoMapper.Mapper.Map<List<NewTaskScheme>>(response.Result));
                return newTasks;
            }

            // Reached when the cache held no tasks and the service call failed, so this maps the
            // local result instead of throwing.
            return AutoMapper.Mapper.Map<List<NewTask>>(tasks);
        }

        public async Task<List<Folder>> GetAllFoldersAsync()
        {
            return await _localStorage.GetAllFoldersAsync();
        }

        public async Task<List<HazardRatingMaterial>> GetMaterialsHazardRatingsAsync()
        {
            return await _localStorage.GetMaterialsHazardRatingsAsync();
        }

        public async Task<List<Folder>> GetFoldersByMaterialIdAsync(long materialId)
        {
            return await _localStorage.GetFoldersByMaterialIdAsync(materialId);
        }

        public async Task<Tuple<Document, string>> GetCorrectDocumentAsync(
            long materialId,
            long? folderId,
            int countryId,
            int languageId,
            int msdsFormatId,
            bool hideGold,
            bool showOnlyGold
        )
        {
            Document document;
            // Online, the document list is fetched with a fixed empty vendor group, hideGold false
            // and showOnlyGold true. The first row's link is rewritten for AppContext.Mode and the
            // document is saved per material id. Offline, the copy saved for that material is
            // returned. The second tuple item is always an empty string.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var documents =
                    await _serviceClient.GetDocumentsAsync(materialId, folderId, string.Empty, languageId, countryId, false, true);
                // A non-OK response or an empty row list returns a null document before anything
                // is saved, so the previously cached document for this material stays as it was.
                if (documents.Status != GeneralResponseStatus.OK || !documents.Result.Rows.HasAny())
                {
                    return new Tuple<Document, string>(null, string.Empty);
                }

                document = documents.Result.Rows[0];
                var url = CorrectURL(documents.Result.Rows[0].ExternalUrl, countryId, languageId, msdsFormatId, AppContext.Mode);
                // ExternalUrl is overwritten on the row object itself, so both the saved copy and
                // the returned document carry the corrected link.
                document.ExternalUrl = url;
                await _localStorage.SaveDocumentDataAsync(materialId, document);
            }
            else
            {
                // Offline calls never reach the service. The result is whatever local storage
                // returns for this material id.
                document = (await _localStorage.GetDocumentDataAsync(materialId));
            }

            return new Tuple<Document, string>(document, string.Empty);
        }

        /// <summary>
        /// Same lookup as the overload above, but it always calls the service, never checks
        /// connectivity or saves the result, and takes the link mode from its argument instead of
        /// AppContext.Mode.
        /// </summary>
        public async Task<Tuple<Document, string>> GetCorrectDocumentAsync(long materialId, long? folderId, int countryId, int languageId, int msdsFormatId, bool hideGold, bool showOnlyGold, Mode mode)
        {

            var documents =
                await _serviceClient.GetDocumentsAsync(materialId, folderId, string.Empty, languageId, countryId, false, true);
            if (documents.Status != GeneralResponseStatus.OK || !documents.Result.Rows.HasAny())
            {
                return new Tuple<Document, string>(null, string.Empty);
            }

            var document = documents.Result.Rows[0];
            var url = CorrectURL(documents.Result.Rows[0].ExternalUrl, countryId, languageId, msdsFormatId, mode);
            document.ExternalUrl = url;
            return new Tuple<Document, string>(document, string.Empty);
        }

        public async Task<List<RiskAssessmentData>> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string searchValue)
        {
            return await _localStorage.SearchRiskAssessmentMaterialsByNameAsync(skip, count, searchValue);
        }

        public async Task<List<RiskAssessmentData>> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId)
        {
            return await _localStorage.GetRiskAssessmentMaterialsByFolderIdAsync(folderId);
        }

        public async Task<SearchVendorDocumentResponse> SearchVendorDocuments(SearchVendorDocumentRequest request)
        {
            var response = await _serviceClient.SearchVendorDocuments(request);
            // The response is returned only when it is OK and has at least one document. Otherwise
            // callers get a fresh, empty SearchVendorDocumentResponse.
            return response.Status == GeneralResponseStatus.OK &&
                   response.Result.Documents.HasAny()
                       ? response.Result
                       : new SearchVendorDocumentResponse();
        }

        public static string CorrectURL(string url, int countryCode, int languageCode, int msdsFormatId, Mode mode)
        {
            string hazel = "1";
            // Only letter-only values after cn= and ln= are replaced. Numeric or empty values stay
            // unchanged. A null url makes Regex.Replace throw ArgumentNullException.
            string CorrectetedURL = Regex.Replace(
                Regex.Replace(url, @"cn=[A-Za-z]+", $"cn={countryCode}"),
                @"ln=[A-Za-z]+", $"ln={languageCode}");
            var URL1 = $"{CorrectetedURL}&msdsFormat={msdsFormatId}";
            string MtT = null;
            string Result = null;
            // Example with url "a?cn=US&ln=EN", countryCode 5, languageCode 2 and msdsFormatId 3:
            // URL1 becomes "a?cn=5&ln=2&msdsFormat=3". Smart_Mini, Smart_Er, RiskAssessment and
            // MaterialByMaterialIdWithSdsFormat return URL1 unchanged. BreakDown appends
            // "&mtt=4&pf=1", Startup and Renovation append "&mtt=2&pf=1", and Routine appends
            // "&mtt=1". Any mode without a case returns null.
            switch (mode)
            {
                case Mode.Smart_Mini:
                case Mode.Smart_Er:
                case Mode.RiskAssessment:
                case Mode.MaterialByMaterialIdWithSdsFormat:
                    Result = URL1;
                    break;
                case Mode.BreakDown when mode == Mode.BreakDown:

                    MtT = "4";

                    Result = URL1 + "&mtt=" + MtT + "&pf=" + hazel;
                    break;
                case Mode.Startup when mode == Mode.Startup:
                    MtT = "2";
                    Result = URL1 + "&mtt=" + MtT + "&pf=" + hazel;
                    break;
                case Mode.Renovation when mode == Mode.Renovation:
                    MtT = "2";
                    Result = URL1 + "&mtt=" + MtT + "&pf=" + hazel;
                    break;
                case Mode.Routine when mode == Mode.Routine:
                    MtT = "1";
                    // Result is still null at this point, and C# string concatenation treats null
                    // as empty, so this yields URL1 followed by "&mtt=1".
                    Result = Result + URL1 + "&mtt=" + MtT;
                    break;
            }

            return Result;

        }

        public async Task<Folder> GetRootFolder(string rootName)
        {
            return await _localStorage.GetRootFolder(rootName);
        }

        public async Task<Folder> GetFolderById(long folderId)
        {
            return await _localStorage.GetFolderById(folderId);
        }

        public async Task<List<FolderModelDTO>> GetChildsFolderModelById(long folderId)
        {
            return await _localStorage.GetChildsFolderModelById(folderId);
        }

        public async Task<Stream> GetRiskAssessmentReport(RiskAssessmentReportRequest request)
        {
            // The service's stream is returned as is, with no status check at this layer.
            return await _serviceClient.GetRiskAssessmantReport(request);
        }
    }
}
