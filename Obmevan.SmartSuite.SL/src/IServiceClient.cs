/*
 * Declares the app-facing service operations: sign-in, reference lists, material and document
 * search, risk assessment data and reports, synchronization info and folder geo tags. Most calls
 * return their payload inside GeneralResponse<T> or AuthenticationResponse, which add a status,
 * error text, an HTTP status code and exception text, so callers check Status before reading the
 * data. Report calls return a bare Stream, SaveRiskAssessment returns dynamic and
 * CanDomainAuthBySso returns a plain bool. IServiceRefitClient declares the matching raw calls,
 * and some of those take their arguments in other forms.
 */
using Obmevan.SmartSuite.SL.Responses;
using Obmevan.SmartSuite.Core.Entities;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.Folders;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Synchronization;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.Entities.Mobile.SmartSuite.Documents;

namespace Obmevan.SmartSuite.SL
{
   public interface IServiceClient
   {
        /// <summary>
        /// The outer GeneralResponse carries the transport status, while the inner
        /// Response&lt;UserData&gt; carries the server's own ErrorCode, ErrorMessage and
        /// ErrorMessageCode, so both layers need checking.
        /// </summary>
        Task<GeneralResponse<Response<UserData>>> GetAllDataAsync();

        Task<GeneralResponse<Response<UserData>>> GetAllDataWithoutRaAsync();

        /// <summary>
        /// Paging arguments are ints here, while the Refit counterpart takes them as strings.
        /// </summary>
        Task<GeneralResponse<ListResult<Material>>> SearchMaterialsByNameAsync(string searchName, int pageNumber, int pageSize);

        Task<GeneralResponse<ListResult<Document>>> GetDocumentsAsync(
            long materialId,
            long? folderId,
            string vendorGroup,
            int languageCode,
            int countryCode,
            bool hideGold,
            bool showOnlyGold);

        /// <summary>
        /// Authenticate obmevan user
        /// </summary>
        /// <param name="domain">The domain</param>
        /// <param name="userName">The username</param>
        /// <param name="password">The password</param>
        /// <param name="osCode">The code of the os smartsuite is running on</param>
        /// <param name="version">App version</param>
        /// <returns>Authentication results for the given user</returns>
        Task<AuthenticationResponse> AuthenticateAsync(string domain, string userName, string password, int osCode, string version);

        Task<bool> CanDomainAuthBySso(string domainName);

        Task<AuthenticationResponse> AuthenticateSsoAsync(SsoCredentials credentials);

        Task<GeneralResponse<List<Country>>> GetCountriesListAsync(bool isMsdsOnly);

        Task<GeneralResponse<SdsSettings>> GetSdsSettingsAsync();

        Task<GeneralResponse<List<Language>>> GetLanguagesListAsync(bool isMsdsOnly);

        Task<GeneralResponse<List<MsdsFormat>>> GetMsdsFormatsListAsync();

        Task<GeneralResponse<List<NewTask>>> GetTasksListAsync();

        /// <summary>
        /// Takes the country id as an int, matching GetCountrySettings on the Refit side rather
        /// than the string-keyed GetSettingsForCountry.
        /// </summary>
        Task<GeneralResponse<UserMsdsSettings>> GetCountrySettingsAsync(int countryId);

        Task<Stream> GetRiskAssessmantReport(RiskAssessmentReportRequest request);

        Task<Stream> GetRiskAssessmentReportByMultipleClients(RiskAssessmentReportRequest request, int indexOfGroup);

        Task<dynamic> SaveRiskAssessment(SaveRiskAssessmentRequest riskAssessment);

        Task<GeneralResponse<RiskAssessmentInitData>> GetRiskAssessmentInitData();

        Task<GeneralResponse<RiskAssessmentInfo>> GetRiskAssessmentByPage(GetRiskAssessmentByPageRequest request);

        Task<GeneralResponse<SynchronizationInfo>> GetSynchronizationInfo();

        Task<GeneralResponse<SearchVendorDocumentResponse>> SearchVendorDocuments(SearchVendorDocumentRequest request);

        Task InitializeNumberOfClientsAsync(int numberOfClients);

        /// <summary>
        /// Takes the folder id and the id lists separately, while the Refit counterpart takes a
        /// single GetDocumentsRequest.
        /// </summary>
        Task<GeneralResponse<GetDocumentsResponce>> GetAllDocumentsPerRequest(long folderId, List<long> materialIds, List<long> vendorIds);

        Task<GeneralResponse<bool>> SetGeoTagToFolder(SetGeoTagRequest request);

        /// <summary>
        /// Takes both a SetGeoTagRequest and a separate folder id, as the Refit counterpart does.
        /// </summary>
        Task<GeneralResponse<bool>> ResetFolderGeoTag(SetGeoTagRequest request, long folderId);
   }
}
