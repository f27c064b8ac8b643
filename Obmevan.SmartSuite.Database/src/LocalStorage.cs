/*
 * Each call is routed to one of two stores passed in at construction: ISqliteStorage for table
 * data and IAkavacheStorage for JSON objects under string keys. Cache keys are either fixed names
 * or prefixes joined to ids, and some callers supply the key themselves. The last sync date also
 * serves as the downloaded flag. SaveUserDataAsync sets it only after the tables are saved, and
 * ClearAllData removes it together with the rest of the cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.Tasks;

namespace Obmevan.SmartSuite.Database
{
	/// <summary>
	/// Synchronized data lives in the SQLite tables; settings lists, cached documents, reports and
	/// the last sync date live in the key-value cache. Table calls run on the thread pool.
	/// </summary>
	public class LocalStorage : ILocalStorage
	{
		/// <summary>
		/// Fixed cache keys. The sync date key doubles as the downloaded flag, because a missing
		/// entry reads back as default(DateTime).
		/// </summary>
		private const string LastSyncDateKey = "LastSyncDate";
		private const string SdsSettingsKey = "SdsSettings";
		private const string CountriesKey = "Countries";
		private const string LanguagesKey = "Languages";
		private const string SdsFormatsKey = "SdsFormats";
		private readonly ISqliteStorage _sqliteStorage;
		private readonly IAkavacheStorage _cache;

		/// <summary>
		/// Neither store is checked for null, so both must be supplied.
		/// </summary>
		public LocalStorage(ISqliteStorage sqliteStorage, IAkavacheStorage akavacheStorage)
		{
			_sqliteStorage = sqliteStorage;
			_cache = akavacheStorage;
		}

		/// <summary>
		/// True once a synchronization has been saved since the data was last cleared.
		/// </summary>
		public async Task<bool> IsUserDataDownloaded()
		{
			// With AkavacheStorage, a missing key returns default(T), which is DateTime.MinValue
			// here. So the result is false before the first successful save and again after
			// ClearAllData.
			return await GetLastSyncDateAsync() != default(DateTime);
		}

		/// <summary>
		/// Local time from DateTime.Now, recorded when SaveUserDataAsync succeeds.
		/// </summary>
		public Task<DateTime> GetLastSyncDateAsync() => _cache.GetObjectAsync<DateTime>(LastSyncDateKey);

		/// <summary>
		/// Null on success, else the error text; the SDS settings and sync date are kept only on
		/// success.
		/// </summary>
		public async Task<string> SaveUserDataAsync(UserData data)
		{
			// The table save runs on the thread pool and returns null on success. On an error the
			// cache is left untouched, so the previous sync date and SDS settings remain.
			var error = await Task.Run(() => _sqliteStorage.SaveSynchtonizationData(data));
			if (error == null)
			{
				// Settings are written before the date, so the downloaded flag turns true only
				// after they are stored.
				await _cache.InsertObjectAsync(SdsSettingsKey, data.SdsSettings);
				await _cache.InsertObjectAsync(LastSyncDateKey, DateTime.Now);
			}
			return error;
		}

		public Task SaveSdsSettingsAsync(SdsSettings sdsSettings) => _cache.InsertObjectAsync(SdsSettingsKey, sdsSettings);

		public Task SaveCountriesAsync(List<Country> countries) => _cache.InsertObjectAsync(CountriesKey, countries);

		public Task SaveLanguagesAsync(List<Language> languages) => _cache.InsertObjectAsync(LanguagesKey, languages);

		/// <summary>
		/// The "DocumentData/" prefix keeps document metadata apart from the bytes saved under
		/// "Document/". For material 42 the keys are "DocumentData/42" and "Document/42".
		/// </summary>
		public Task SaveDocumentDataAsync(long materialId, Document document) => _cache.InsertObjectAsync("DocumentData/" + materialId, document);

		/// <summary>
		/// The caller chooses the key, which shares one key space with the fixed keys and the
		/// prefixed document keys.
		/// </summary>
		public Task SaveVReportResponseAsync(string key, SearchVendorDocumentResponse vReport) => _cache.InsertObjectAsync(key, vReport);

		public Task SaveDocumentAsync(long materialId, byte[] documentBytes) => _cache.InsertObjectAsync("Document/" + materialId, documentBytes);

		/// <summary>
		/// Kept under "materialCode/languageCode", the key callers remove it by.
		/// </summary>
		public Task SaveDocumentNameAsync(string materialCode, string documentName, int languageCode) =>
			_cache.InsertObjectAsync(materialCode + "/" + languageCode, documentName);

		/// <summary>
		/// The risk assessment JSON text is itself the key, so GetRiskReportAsync needs exactly the
		/// same string to find the bytes.
		/// </summary>
		public Task SaveRiskReportAsync(string raJson, byte[] raReportBytes) => _cache.InsertObjectAsync(raJson, raReportBytes);

		public Task SaveSdsFormatsAsync(List<MsdsFormat> sdsFormats) => _cache.InsertObjectAsync(SdsFormatsKey, sdsFormats);

		/// <summary>
		/// With AkavacheStorage, a list that was never saved reads back as null, not as an empty
		/// list.
		/// </summary>
		public Task<List<Country>> GetCountriesAsync() => _cache.GetObjectAsync<List<Country>>(CountriesKey);

		public Task<List<Language>> GetLanguagesAsync() => _cache.GetObjectAsync<List<Language>>(LanguagesKey);

		public Task<Document> GetDocumentDataAsync(long materialId) => _cache.GetObjectAsync<Document>("DocumentData/" + materialId);

		public Task<SearchVendorDocumentResponse> GetVReportResponseAsync(string key) => _cache.GetObjectAsync<SearchVendorDocumentResponse>(key);

		/// <summary>
		/// Uses the same key format as SaveDocumentNameAsync. Material code "ABC" with language 3
		/// reads from "ABC/3".
		/// </summary>
		public Task<string> GetDocumentName(string materialCode, int languageCode) => _cache.GetObjectAsync<string>(materialCode + "/" + languageCode);

		/// <summary>
		/// Null when no report bytes are cached under this JSON.
		/// </summary>
		public Task<byte[]> GetRiskReportAsync(string raJson) => _cache.GetObjectAsync<byte[]>(raJson);

		public Task<List<MsdsFormat>> GetSdsFormatsAsync() => _cache.GetObjectAsync<List<MsdsFormat>>(SdsFormatsKey);

		public Task<SdsSettings> GetSdsSettingsAsync() => _cache.GetObjectAsync<SdsSettings>(SdsSettingsKey);

		public Task<List<Material>> GetAllMaterialsAsync() => Task.Run(() => _sqliteStorage.GetAll<Material>());

		public Task<List<MaterialModelDTO>> FilterMaterialsAsync(int skip, int count, string name = null) =>
			Task.Run(() => _sqliteStorage.GetMaterialModelsByName(skip, count, name));

		public Task<List<FolderDocumentMaterialReference>> GetFoldersToMaterialsReferencesAsync() =>
			Task.Run(() => _sqliteStorage.GetAll<FolderDocumentMaterialReference>());

		public Task<List<MaterialModelDTO>> GetMaterialsByFolderIdAsync(long folderId) => Task.Run(() => _sqliteStorage.GetMaterialModelsByFolderId(folderId));

		public Task<List<NewTaskScheme>> GetTasksListAsync() => Task.Run(() => _sqliteStorage.GetAllNewTasks());

		public Task SaveTasksAsync(List<NewTaskScheme> tasks) => Task.Run(() => _sqliteStorage.SaveNewTasks(tasks));

		public Task<List<Control>> GetControlsListAsync() => Task.Run(() => _sqliteStorage.GetAllControlsList());

		public Task SaveControlsAsync(List<Control> controls) => Task.Run(() => _sqliteStorage.SaveControls(controls));

		public Task<List<Folder>> GetAllFoldersAsync() => Task.Run(() => _sqliteStorage.GetAll<Folder>());

		public Task<List<HazardRatingMaterial>> GetMaterialsHazardRatingsAsync() => Task.Run(() => _sqliteStorage.GetAll<HazardRatingMaterial>());

		public Task<List<Folder>> GetFoldersByMaterialIdAsync(long materialId) => Task.Run(() => _sqliteStorage.GetFoldersByMaterialId(materialId));

		public Task<Folder> GetRootFolder(string rootName) => Task.Run(() => _sqliteStorage.GetRootFolder(rootName));

		public Task<Folder> GetFolderById(long folderId) => Task.Run(() => _sqliteStorage.GetFolderById(folderId));

		public Task<List<FolderModelDTO>> GetChildsFolderModelById(long folderId) => Task.Run(() => _sqliteStorage.GetChildFoldersById(folderId));

		public Task<RiskAssessmentInitDataScheme> GetRiskAssessmentInitData() => Task.Run(() => _sqliteStorage.GetRiskAssessmentInitData());

		/// <summary>
		/// Empties the tables and the whole cache.
		/// </summary>
		public async Task ClearAllData()
		{
			// Tables are emptied before the cache. If the table delete throws, the cache keeps its
			// entries, including the sync date.
			await Task.Run(() => _sqliteStorage.DeleteAllData());
			await _cache.InvalidateAllAsync();
		}

		public Task<RiskAssessmentDomainInfoScheme> GetRiskAssessmentDomainInfo() => Task.Run(() => _sqliteStorage.GetRiskAssessmentDomainInfoScheme());

		public Task<List<RiskAssessmentData>> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string searchValue) =>
			Task.Run(() => _sqliteStorage.SearchRiskAssessmentMaterialsByNameAsync(skip, count, searchValue));

		public Task<List<RiskAssessmentData>> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId) =>
			Task.Run(() => _sqliteStorage.GetRiskAssessmentMaterialsByFolderIdAsync(folderId));

		public Task<RiskAssessmentDataScheme> GetRiskAssessmentDataById(long id) => Task.Run(() => _sqliteStorage.GetRiskAssessmentDataById(id));

		public Task<int> UpdateRiskAssessmentDataAndId(int newId, RiskAssessmentData data) => Task.Run(() => _sqliteStorage.UpdateRiskAssessmentDataAndId(newId, data));

		/// <summary>
		/// Removes any single cache entry, such as a "materialCode/languageCode" document name or a
		/// report keyed by its JSON.
		/// </summary>
		public Task RemoveObjectFomLocalStorageByKey(string key) => _cache.RemoveObjectAsync(key);

		public Task SaveFoldersAsync(List<Folder> folders) => Task.Run(() => _sqliteStorage.SaveFolders(folders));
	}
}
