/*
 * Declares the downloads that fill local storage with documents and risk assessment reports for
 * offline reading, and the removals that clear them again. Most of the downloads take a flag,
 * false by default, about saving what they fetch, and each removal takes clearAllCache, also false
 * by default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;

namespace Obmevan.SmartSuite.Core.Interfaces
{
    /// <summary>
    /// Downloads documents and reports for offline reading and clears them again.
    /// </summary>
    public interface IDownloadAllDocumentsManager
    {
        Task DownloadDocumentsForAllChemicals(List<Material> listOfMaterials, string restrictedKey, bool isDownloadedDocumentsShouldBeSaved = false);
        /// <summary>
        /// indexOfGroup defaults to 0 when no group is chosen.
        /// </summary>
        Task DownloadAllDocumentsForChemicalMaterial(List<Folder> foldersList, long materialId, string restrictedKey, int indexOfGroup = 0);
        Task RemoveGMEDocksFromLocalStorage(List<long> listOfMaterialIds, bool clearAllCache = false);
        Task DownloadAllVDocuments(List<List<Folder>> foldersList, List<long> materialId, bool isDownloadedDocumentsShouldBeSaved = false);
        Task DownloadAllVDocumentsFromFolders(List<Folder> listOfFolders, int indexOfGroup, long materialId, bool isClientShouldBeInitialized = false, bool isDownloadedDocumentsShouldBeSaved = false);
        Task RemoveAllVDocksFromLocalStorage(List<List<Folder>> foldersList, List<long> materialIds, bool clearAllCache = false);
        Task DownloadAllRiskReports(List<RiskAssessmentReportRequest> requests, bool isDownloadedDocumentsShouldBeSaved = false);
        Task RemoveAllRaReportsFromLocalStorage(List<RiskAssessmentReportRequest> requests, bool clearAllCache = false);
        /// <summary>
        /// When a name is built from the material alone, folderId defaults to -1 and docNumber to
        /// an empty string.
        /// </summary>
        string BuildFileName(long materialId, long folderId = -1, string docNumber = "");
        bool IsDocumentCantBeDisplayedDyeToStatus(string name, string restrictedKey);
        /// <summary>
        /// Takes the material and folder lists that both kinds of removal above use, plus optional
        /// report requests, which are null by default.
        /// </summary>
        Task RemoveAllCachedDocuments(List<long> listOfMaterialIds, List<List<Folder>> foldersList, List<long> materialIds, List<RiskAssessmentReportRequest> requests = null);
    }
}
