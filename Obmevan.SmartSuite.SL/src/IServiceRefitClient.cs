/*
 * Declares the raw HTTP calls in the Refit style, which return server payloads directly with no
 * status wrapper. Parameters marked [Body] are serialized as the request body. Authentication
 * results come back as AuthenticateResponseDTO, whose ErrorCode, ErrorMessage and ErrorMessageCode
 * carry server-side failures. The Client property exposes the underlying HttpClient.
 */
using Obmevan.SmartSuite.SL.DTO;
using Obmevan.SmartSuite.Core.Entities;
using Refit;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.Folders;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Synchronization;
using Obmevan.SmartSuite.Core.Entities.Tasks;

namespace Obmevan.SmartSuite.SL
{
    public interface IServiceRefitClient
    {
        HttpClient Client { get; }

        Task<AuthenticateResponseDTO> Authenticate([Body] Credentials credentials);

        Task<bool> CanDomainAuthBySso(string domainName);

        Task<AuthenticateResponseDTO> AuthenticateSso([Body] SsoCredentials credentials);

        Task<SdsSettings> GetDefaultMsdsSettings();

        Task<Responses.Response<UserData>> GetAllData();

        Task<Responses.Response<UserData>> GetAllDataWithoutRa();

        Task<List<Country>> GetCountriesList(bool isMsdsOnly);

        Task<List<NewTask>> GetTasksList();

        Task<List<Language>> GetLanguagesList(bool isMsdsOnly);

        Task<List<MsdsFormat>> GetMsdsFormatsList();

        /// <summary>
        /// Takes the country id as a string and wraps the settings in GeneralResponseDTO, unlike
        /// GetCountrySettings, which takes an int and returns them bare.
        /// </summary>
        Task<GeneralResponseDTO<UserMsdsSettings>> GetSettingsForCountry(string countryId);

        Task<UserMsdsSettings> GetCountrySettings(int countryId);

        Task<ListResult<Document>> GetDocumentsByMaterialId(DocumentRequest query);

        /// <summary>
        /// Page number and page size are sent as strings here.
        /// </summary>
        Task<ListResult<Material>> SearchMaterialsByName(string materialName, string pageNumber, string pageSize);

        Task<Stream> GetRiskAssessmentReport(RiskAssessmentReportRequest request);

        Task<dynamic> SaveRiskAssessment([Body] SaveRiskAssessmentRequest riskAssessment);

        Task<RiskAssessmentInitData> GetRiskAssessmentInitData();

        Task<RiskAssessmentInfo> GetRiskAssessmentByPage(GetRiskAssessmentByPageRequest request);

        Task<SynchronizationInfo> GetSynchronizationInfo();

        Task<SearchVendorDocumentResponse> SearchVendorDocuments(SearchVendorDocumentRequest request);

        /// <summary>
        /// The response type is qualified by its namespace because that namespace is not imported
        /// in this file.
        /// </summary>
        Task<Entities.Mobile.SmartSuite.Documents.GetDocumentsResponce> GetAllDocumentsPerRequest(GetDocumentsRequest request);

        Task<bool> SetGeoTagToFolder(SetGeoTagRequest request);

        Task<bool> ResetFolderGeoTag(SetGeoTagRequest request, long folderId);

        /// <summary>
        /// IServiceClient has no matching member for this call.
        /// </summary>
        Task<bool> GetFolderGeoTag(long folderId);
    }
}
