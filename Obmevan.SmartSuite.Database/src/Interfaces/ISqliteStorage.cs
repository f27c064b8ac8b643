/*
 * Declares the synchronous SQLite layer: version tracking and migration, database creation,
 * generic reads and bulk saves of any table, and queries for materials, folders, tasks, controls
 * and risk assessment data. Paged material and risk assessment searches take skip and count.
 * Despite their Async suffix, the two risk assessment search methods return plain lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;

namespace Obmevan.SmartSuite.Database.Interfaces
{
  public interface ISqliteStorage
  {
    /// <summary>
    /// The version getter and setter, together with the migration methods below, let callers
    /// compare the stored schema version with the one the app expects and update it.
    /// </summary>
    int GetDatabaseVersion();
    bool UpdateDatabaseToVersion2();
    bool UpdateDatabaseToVersion3();
    bool UpdateDatabaseToVersion4();
    /// <summary>
    /// DatabaseUpdateService.Update calls this with the stored version and the target version.
    /// </summary>
    void UpdateDatabaseFromMigrationScript(int currentDbVersion, int versionToUpdate);
    void SetDatabaseVersion(int dbVersion);

    Task<bool> CheckDatabaseExistanceAsync();
    bool CheckDatabaseExistance();
    void CreateDatabaseIfNotExist();

    /// <summary>
    /// T needs a parameterless constructor so that rows can be built as they are read back.
    /// </summary>
    List<T> GetAll<T>() where T : new();
    /// <summary>
    /// Returns an integer count from saving the whole sequence.
    /// </summary>
    int SaveAll<T>(IEnumerable<T> list) where T : class;
    List<NewTaskScheme> GetAllNewTasks();
    void SaveNewTasks(IEnumerable<NewTaskScheme> list);
    void DeleteAllData();
    List<Folder> GetFoldersByMaterialId(long materialId);
    List<Material> GetMaterialsByName(string name);
    List<MaterialModelDTO> GetMaterialModelsByName(int skip, int count, string name = null);
    List<MaterialModelDTO> GetMaterialModelsByFolderId(long folderId);
    Folder GetRootFolder(string rootName);
    Folder GetFolderById(long folderId);
    List<FolderModelDTO> GetChildFoldersById(long folderId);
    /// <summary>
    /// Takes a list of SQL statements, such as the one MigrationScripts.GetRequiredScripts
    /// produces, and reports success as a bool.
    /// </summary>
    bool ExecuteScriptsInTransaction(List<string> scripts);
    List<Control> GetAllControlsList();
    void SaveControls(List<Control> controls);
    RiskAssessmentInitDataScheme GetRiskAssessmentInitData();
    RiskAssessmentDomainInfoScheme GetRiskAssessmentDomainInfoScheme();
    List<RiskAssessmentData> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string searchValue);
    List<RiskAssessmentData> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId);
    RiskAssessmentDataScheme GetRiskAssessmentDataById(long id);
    int UpdateRiskAssessmentDataAndId(int newId, RiskAssessmentData data);
    string SaveSynchtonizationData(UserData userData);
    void SaveFolders(List<Folder> folder);    
  }
}
