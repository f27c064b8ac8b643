/*
 * Declares the server API as a Refit interface, and Refit builds the implementation. Each call
 * goes to the relative route in its attribute, and the reply is deserialized into the declared
 * return type. Placeholders in braces are filled from parameters of the same name, and GET
 * parameters absent from the route are added to the query string. Several routes are shared by two
 * methods that read the same reply into different types.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.Folders;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Synchronization;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.SL.DTO;
using Obmevan.SmartSuite.SL.Responses;
using Refit;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Obmevan.Entities.Mobile.SmartSuite.Documents;

namespace Obmevan.SmartSuite.SL
{
    public interface IServiceRefitClient
    {
        /// <summary>
        /// Refit fills this with the HttpClient that sends the requests, so its base address and
        /// headers apply to every route below.
        /// </summary>
        HttpClient Client { get; }

        /// <summary>
        /// The credentials are serialized as the JSON body of the POST.
        /// </summary>
        [Post("/AuthenticateService.svc/json/Authenticate")]
        Task<AuthenticateResponseDTO> Authenticate([Body] Credentials credentials);

        /// <summary>
        /// domainName is escaped into the query string, and the reply body is read as a bool.
        /// </summary>
        [Get("/AuthenticateService.svc/json/CanDomainAuthBySso?domainName={domainName}")]
        Task<bool> CanDomainAuthBySso(string domainName);

        [Post("/AuthenticateService.svc/json/AuthenticateSso")]
        Task<AuthenticateResponseDTO> AuthenticateSso([Body] SsoCredentials credentials);

        [Get("/CommonService.svc/json/GetDefaultMsdsSettings")]
        Task<SdsSettings> GetDefaultMsdsSettings();

        /// <summary>
        /// This methods for getting all user data
        /// </summary>
        /// <returns></returns>
        [Get("/SynchronizeService.svc/json/GetAllData")]
        Task<Responses.Response<UserData>> GetAllData();

        /// <summary>
        /// This methods for getting all user data winthout Risk Assessment
        /// </summary>
        /// <returns></returns>
        [Get("/SynchronizeService.svc/json/GetAllDataWithoutRa")]
        Task<Responses.Response<UserData>> GetAllDataWithoutRa();

        /// <summary>
        /// isMsdsOnly has no placeholder in the route, so Refit appends it to the query string.
        /// </summary>
        [Get("/CommonService.svc/json/GetCountries")]
        Task<List<Country>> GetCountriesList(bool isMsdsOnly);

        /// <summary>
        /// Calls the same GetCountries route as GetCountriesList, without the flag, and reads the
        /// reply as a list of NewTask.
        /// </summary>
        [Get("/CommonService.svc/json/GetCountries")]
        Task<List<NewTask>> GetTasksList();

        [Get("/CommonService.svc/json/GetLanguages")]
        Task<List<Language>> GetLanguagesList(bool isMsdsOnly);

        [Get("/CommonService.svc/json/GetMSDSFormats")]
        Task<List<MsdsFormat>> GetMsdsFormatsList();

        /// <summary>
        /// countryId is passed as text and placed in the path.
        /// </summary>
        [Get("/SynchronizeService.svc/json/GetSettingsForCountry/{countryId}")]
        Task<GeneralResponseDTO<UserMsdsSettings>> GetSettingsForCountry(string countryId);

        /// <summary>
        /// The MSDS-only flag is fixed to true in the route, so only countryId varies.
        /// </summary>
        [Get("/CommonService.svc/json/GetCountrySettings?isMsdsOnly=true&countryId={countryId}")]
        Task<UserMsdsSettings> GetCountrySettings(int countryId);

        /// <summary>
        /// isHttps is fixed to false in the query, and the DocumentRequest goes in the JSON body.
        /// </summary>
        [Post("/DocumentService.svc/json/GetDocumentsByMaterialId?isHttps=false")]
        Task<ListResult<Document>> GetDocumentsByMaterialId([Body] DocumentRequest query);

        /// <summary>
        /// Page number and size are taken as strings, and the full-search flag is always true.
        /// </summary>
        [Get("/MaterialService.svc/json/SearchMaterials?materialName={materialName}&pageNumber={pageNumber}&pageSize={pageSize}&isFullSearch=true")]
        Task<ListResult<Material>> SearchMaterialsByName(string materialName, string pageNumber, string pageSize);

        
        /// <summary>
        /// A Stream return type hands back the reply body as a raw stream instead of deserializing
        /// it.
        /// </summary>
        [Post("/DocumentService.svc/json/GetRiskAssessmentReport")]
        Task<Stream> GetRiskAssessmentReport(RiskAssessmentReportRequest request);

        [Post("/SynchronizeService.svc/json/SaveRiskAssessment")]
        Task<object> SaveRiskAssessment(SaveRiskAssessmentRequest riskAssessment);
        
        [Get("/SynchronizeService.svc/json/GetRiskAssessmentInitData")]
        Task<RiskAssessmentInitData> GetRiskAssessmentInitData();

        [Post("/SynchronizeService.svc/json/GetRiskAssessmentByPage")]
        Task<RiskAssessmentInfo> GetRiskAssessmentByPage(GetRiskAssessmentByPageRequest request);

        [Get("/SynchronizeService.svc/json/GetSynchronizationInfo")]
        Task<SynchronizationInfo> GetSynchronizationInfo();

        [Post("/DocumentService.svc/json/SearchVendorDocuments")]
        Task<SearchVendorDocumentResponse> SearchVendorDocuments(SearchVendorDocumentRequest request);

        /// <summary>
        /// Shares its route with SearchVendorDocuments but sends a GetDocumentsRequest and reads
        /// the reply as GetDocumentsResponce.
        /// </summary>
        [Post("/DocumentService.svc/json/SearchVendorDocuments")]
        Task<GetDocumentsResponce> GetAllDocumentsPerRequest(GetDocumentsRequest request);

        [Post("/FolderService.svc/json/SetGeoTagToFolder")]
        Task<bool> SetGeoTagToFolder(SetGeoTagRequest request);

        /// <summary>
        /// folderId fills the query placeholder, while the geo-tag request is passed alongside it.
        /// </summary>
        [Post("/FolderService.svc/json/ResetFolderGeoTag?folderId={folderId}")]
        Task<bool> ResetFolderGeoTag(SetGeoTagRequest request, long folderId);

        [Get("/FolderService.svc/json/GetFolderGeoTag?folderId={folderId}")]
        Task<bool> GetFolderGeoTag(long folderId);
    }
}
