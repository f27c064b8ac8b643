/*
 * Declares the queries the app makes for materials, folders, documents, hazard ratings, tasks and
 * risk assessment entries, and every member returns a task. Lists are paged in two ways depending
 * on the member: by page number and page size, or by skip and count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Models;

namespace Obmevan.SmartSuite.Core.Interfaces
{
    /// <summary>
    /// Materials, folders, documents and risk assessment lists, offline first.
    /// </summary>
    public interface IChemicalManager
    {
        Task<bool> IsUserDataDownloaded();
        Task<List<Material>> GetAllMaterialsAsync();
        /// <summary>
        /// pageNumber and pageSize choose the page, and ListResult wraps the materials found on it.
        /// </summary>
        Task<ListResult<Material>> SearchMaterialsByNameAsync(string searchString, int pageNumber, int pageSize);
        /// <summary>
        /// Pairs the list of found documents with a string that is returned alongside it.
        /// </summary>
        Task<Tuple<List<Document>, string>> GetDocumentsAsync(long materialId, long? folderId, string vendorGroup, int countryId, int languageId, bool hideGold, bool showOnlyGold);
        /// <summary>
        /// skip and count page the list, and name defaults to null when no name is passed.
        /// </summary>
        Task<List<MaterialModelDTO>> FilterMaterialsAsync(int skip, int count, string name = null);
        Task<List<FolderDocumentMaterialReference>> GetFoldersToMaterialsReferencesAsync();
        Task<List<MaterialModelDTO>> GetMaterialsByFolderIdAsync(long folderId);
        Task<List<NewTask>> GetTasksListAsync();
        Task<List<Folder>> GetAllFoldersAsync();
        Task<List<HazardRatingMaterial>> GetMaterialsHazardRatingsAsync();
        Task<List<Folder>> GetFoldersByMaterialIdAsync(long materialId);
        /// <summary>
        /// Makes the same lookup as the next overload, but without a Mode argument.
        /// </summary>
        Task<Tuple<Document, string>> GetCorrectDocumentAsync(long materialId, long? folderId, int countryId, int languageId, int msdsFormatId, bool hideGold, bool showOnlyGold);
        /// <summary>
        /// Mode adds the display mode that the single document is chosen for.
        /// </summary>
        Task<Tuple<Document, string>> GetCorrectDocumentAsync(long materialId, long? folderId, int countryId, int languageId, int msdsFormatId, bool hideGold, bool showOnlyGold, Mode mode);
        Task<List<RiskAssessmentData>> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string searchValue);
        Task<List<RiskAssessmentData>> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId);
        Task<SearchVendorDocumentResponse> SearchVendorDocuments(SearchVendorDocumentRequest request);
        /// <summary>
        /// Looks up a folder by the root name passed in.
        /// </summary>
        Task<Folder> GetRootFolder(string rootName);
        Task<Folder> GetFolderById(long folderId);
        Task<List<FolderModelDTO>> GetChildsFolderModelById(long folderId);
        /// <summary>
        /// Returns the report as a stream instead of the byte array that the risk assessment
        /// manager gives.
        /// </summary>
        Task<Stream> GetRiskAssessmentReport(RiskAssessmentReportRequest request);
    }
}
