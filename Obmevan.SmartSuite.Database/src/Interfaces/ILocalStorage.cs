/*
 * Declares the asynchronous local storage that the app works against. It covers saving and reading
 * synced user data, settings, countries, languages, document data and bytes, vendor report
 * responses, risk reports, materials, folders, tasks, controls and risk assessment data. Material
 * and risk assessment lists can be paged through skip and count arguments with a name to search
 * by. Folders can be reached from a root found by name, by id, by material, or as the children of
 * a given folder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;

namespace Obmevan.SmartSuite.Database.Interfaces
{
  public interface ILocalStorage
  {
    Task<bool> IsUserDataDownloaded();
    Task<DateTime> GetLastSyncDateAsync();
    /// <summary>
    /// Returns a string for the saved data; what it holds is left to the implementation.
    /// </summary>
    Task<string> SaveUserDataAsync(UserData data);
    Task SaveSdsSettingsAsync(SdsSettings sdsSettings);
    Task SaveCountriesAsync(List<Country> countries);
    Task SaveLanguagesAsync(List<Language> languages);
    /// <summary>
    /// Document data and raw document bytes are stored separately, each keyed by the same material
    /// id.
    /// </summary>
    Task SaveDocumentDataAsync(long materialId, Document document);
    Task SaveVReportResponseAsync(string key, SearchVendorDocumentResponse vReport);
    Task SaveDocumentAsync(long materialId, byte[] documentBytes);
    /// <summary>
    /// A document name is keyed by both material code and language code, so one material can have a
    /// different name for each language.
    /// </summary>
    Task SaveDocumentNameAsync(string materialCode, string documentName, int languageCode);
    /// <summary>
    /// The report bytes are keyed by the raJson string itself, and GetRiskReportAsync must be
    /// passed the same string to read them back.
    /// </summary>
    Task SaveRiskReportAsync(string raJson, byte[] raReportBytes);
    Task SaveSdsFormatsAsync(List<MsdsFormat> sdsFormats);
    Task<List<Country>> GetCountriesAsync();
    Task<List<Language>> GetLanguagesAsync();
    Task<Document> GetDocumentDataAsync(long materialId);
    Task<SearchVendorDocumentResponse> GetVReportResponseAsync(string key);
    Task<string> GetDocumentName(string materialCode, int languageCode);
    Task<byte[]> GetRiskReportAsync(string raJson);
    Task<List<MsdsFormat>> GetSdsFormatsAsync();
    Task<SdsSettings> GetSdsSettingsAsync();
    Task<List<Material>> GetAllMaterialsAsync();
    /// <summary>
    /// When name is omitted it is passed as null; skip and count pick the page of results.
    /// </summary>
    Task<List<MaterialModelDTO>> FilterMaterialsAsync(int skip, int count, string name = null);
    Task<List<FolderDocumentMaterialReference>> GetFoldersToMaterialsReferencesAsync();
    Task<List<MaterialModelDTO>> GetMaterialsByFolderIdAsync(long folderId);
    Task<List<NewTaskScheme>> GetTasksListAsync();
    Task SaveTasksAsync(List<NewTaskScheme> tasks);
    Task<List<Control>> GetControlsListAsync();
    Task SaveControlsAsync(List<Control> controls);
    Task<List<Folder>> GetAllFoldersAsync();
    Task<List<HazardRatingMaterial>> GetMaterialsHazardRatingsAsync();
    Task<List<Folder>> GetFoldersByMaterialIdAsync(long materialId);
    Task<Folder> GetRootFolder(string rootName);
    Task<Folder> GetFolderById(long folderId);
    Task<List<FolderModelDTO>> GetChildsFolderModelById(long folderId);
    Task<RiskAssessmentInitDataScheme> GetRiskAssessmentInitData();
    Task ClearAllData();
    Task<RiskAssessmentDomainInfoScheme> GetRiskAssessmentDomainInfo();
    /// <summary>
    /// Pages risk assessment materials with skip and count while matching on searchValue.
    /// </summary>
    Task<List<RiskAssessmentData>> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string searchValue);
    Task<List<RiskAssessmentData>> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId);
    Task<RiskAssessmentDataScheme> GetRiskAssessmentDataById(long id);
    /// <summary>
    /// Takes a new integer id together with the data and returns an integer result from the update.
    /// </summary>
    Task<int> UpdateRiskAssessmentDataAndId(int newId, RiskAssessmentData data);
    Task RemoveObjectFomLocalStorageByKey(string key);
    Task SaveFoldersAsync(List<Folder> folders);
  }
}
