/*
 * Stores and reads the app's SQLite data through one lazily opened connection, with every public
 * method serializing its work on a single lock object. The schema is created in one step when no
 * database file exists, stamped with CURRENT_DATABASE_VERSION, and otherwise brought forward
 * either by the UpdateDatabaseToVersionN methods or by migration scripts followed by a version
 * bump. Synchronization clears all of the same tables that creation makes and refills them from a
 * UserData snapshot inside one transaction, so a failure partway through leaves the old data in
 * place. Reads use either sqlite-net table queries, raw SQL mapped to DTOs, or the extension
 * library's child-loading calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Models;
using Obmevan.SmartSuite.Database.Extensions;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Migrations;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using SQLite;
using SQLiteNetExtensions.Extensions;
using AutoMapper;

namespace Obmevan.SmartSuite.Database
{
	public class SqliteStorage : ISqliteStorage
	{
		/// <summary>
		/// Written into the SQLite user_version header on first creation, so a fresh database
		/// starts at the latest schema and needs no migration.
		/// </summary>
		public const short CURRENT_DATABASE_VERSION = 4;
		/// <summary>
		/// The connection is opened on first access to Value, not in the constructor, so
		/// constructing the storage does not touch the database file.
		/// </summary>
		private readonly Lazy<SQLiteConnection> _conn;
		private readonly ISQLite _database = Xamarin.Forms.DependencyService.Get<ISQLite>();
		/// <summary>
		/// The one lock shared by all public methods. Monitor locks are reentrant, so
		/// SaveSynchtonizationDataAction can call SaveAll and SaveNewTasks while
		/// SaveSynchtonizationData already holds it.
		/// </summary>
		private readonly object _locker = new object();


		public SqliteStorage()
		{
			_conn = new Lazy<SQLiteConnection>(() => { return _database.GetConnection(); });
		}

		public void CreateDatabaseIfNotExist()
		{
			// Runs only when the platform reports no database file. An existing database of an
			// older version is left to the update methods.
			if (!_database.CheckDatabaseExistance())
			{
				lock (_locker)
				{
					_conn.Value.CreateTable<Control>();
					_conn.Value.CreateTable<FolderDocumentMaterialReference>();
					_conn.Value.CreateTable<Folder>();
					_conn.Value.CreateTable<HazardRatingMaterial>();
					_conn.Value.CreateTable<Material>();
					_conn.Value.CreateTable<NewTaskScheme>();
					_conn.Value.CreateTable<SubTaskScheme>();
					_conn.Value.CreateTable<TaskExtraLogicScheme>();

					_conn.Value.CreateTable<CodeModelScheme>();
					_conn.Value.CreateTable<CodeScheme>();
					_conn.Value.CreateTable<HazardCodesHazardRatingCalculationTableScheme>();
					_conn.Value.CreateTable<RiskCodesHazardRatingCalculationTableScheme>();
					_conn.Value.CreateTable<RiskLevelMatrixScheme>();
					_conn.Value.CreateTable<RiskLevelMatrixUserDefinedScheme>();
					_conn.Value.CreateTable<RiskParameterValueScheme>();
					_conn.Value.CreateTable<RiskParameterSheme>();
					_conn.Value.CreateTable<RiskAssessmentDomainInfoScheme>();
					_conn.Value.CreateTable<RiskAssessmentDataScheme>();
					_conn.Value.CreateTable<RiskAssessmentFolderDataScheme>();
				}
				
				// Called after the lock is released, and it takes the lock again itself.
				SetDatabaseVersion(CURRENT_DATABASE_VERSION);
			}
		}

		/// <summary>
		/// Takes no lock of its own and relies on the caller holding _locker. Its only caller runs
		/// it inside the synchronization transaction. A null RiskAssessmentParameters throws, which
		/// rolls back that whole transaction.
		/// </summary>
		private void SaveRiskAssessmentInfo(RiskAssessmentInfoScheme riskAssessmentInfo)
		{
			var db = _conn.Value;
			db.InsertOrReplaceAllWithChildren(riskAssessmentInfo.RiskAssessmentParameters.Codes);
			db.InsertOrReplaceAll(riskAssessmentInfo.RiskAssessmentParameters.HazardRatingCalculationTables
				.HazardCodesHazardRatingCalculationTable);
			db.InsertOrReplaceAll(riskAssessmentInfo.RiskAssessmentParameters.HazardRatingCalculationTables
				.RiskCodesHazardRatingCalculationTable);
			db.InsertOrReplace(riskAssessmentInfo.RiskAssessmentParameters.RiskLevelMatrix);
			db.InsertOrReplace(riskAssessmentInfo.RiskAssessmentParameters.RiskLevelMatrixUserDefined);
			db.InsertOrReplaceAllWithChildren(riskAssessmentInfo.RiskAssessmentParameters.RiskParameters);
			db.InsertOrReplaceAllWithChildren(riskAssessmentInfo.RiskAssessments);
			db.InsertOrReplace(riskAssessmentInfo.RiskAssessmentParameters.RiskAssessmentDomainInfo);
		}

		public System.Threading.Tasks.Task<bool> CheckDatabaseExistanceAsync()
		{
			return _database.CheckDatabaseExistanceAsync();
		}

		public bool CheckDatabaseExistance()
		{
			return _database.CheckDatabaseExistance();
		}

		public int GetDatabaseVersion()
		{
			lock (_locker)
			{
				// A new SQLite database reports user_version 0 until SetDatabaseVersion writes a
				// value.
				return _conn.Value.ExecuteScalar<int>("pragma user_version");
			}
		}

		public void SetDatabaseVersion(int dbVersion)
		{
			lock (_locker)
			{
				_conn.Value.Execute(string.Format("pragma user_version = {0}", dbVersion));
			}
		}

		public List<T> GetAll<T>() where T : new()
		{
			lock (_locker)
			{
				return _conn.Value.Table<T>().ToList();
			}
		}

		public List<NewTaskScheme> GetAllNewTasks()
		{
			lock (_locker)
			{
				// The second argument makes the child load recursive, so subtasks and their extra
				// logic come back with each task.
				return _conn.Value.GetAllWithChildren<NewTaskScheme>(null, true);
			}
		}

		public int SaveAll<T>(IEnumerable<T> list) where T : class
		{
			lock (_locker)
			{
				// Returns the number of rows written, and 0 without a query when the list is null.
				return list != null ? _conn.Value.InsertOrReplaceAll(list) : 0;
			}
		}

		public void SaveNewTasks(IEnumerable<NewTaskScheme> list)
		{
			lock (_locker)
			{
				if (list != null)
				{
					foreach (var item in list)
					{
						foreach (var task in item.Tasks)
						{
							// Each task's ExtraLogic row is given the task's own Id before the
							// cascading insert. A task whose ExtraLogic is null is skipped here,
							// while a null item.Tasks still throws.
							if (task.ExtraLogic != null)
								task.ExtraLogic.TaskId = task.Id;
						}
					}

					// The cascading insert runs only when list is not null.
					_conn.Value.InsertOrReplaceAllWithChildren(list, true);
				}
			}
		}


		public void DeleteAllData()
		{
			lock (_locker)
			{
				DeleteAllDataAction();
			}
		}

		public List<Folder> GetFoldersByMaterialId(long materialId)
		{
			lock (_locker)
			{
				// Because this is an inner join on the reference table, a folder that references
				// the material more than once appears once per reference row.
				return _conn.Value.Query<Folder>("select IsSystemFolder, Folder.FolderId, Name, ParentFolderId " +
					"from FolderDocumentMaterialReference inner join Folder on FolderDocumentMaterialReference.FolderId = Folder.FolderId where MaterialId = ?" , materialId);
			}
		}

		public List<Material> GetMaterialsByName(string name)
		{
			lock (_locker)
			{
				return _conn.Value.Table<Material>().Where(x => x.Name.Contains(name)).ToList();
			}
		}

		public List<MaterialModelDTO> GetMaterialModelsByName(int skip, int count, string name = null)
		{
			// For name "ace" the pattern is "%ace%". When name is null the pattern is built but
			// not used.
			var _name = "%" + name + "%";

			lock (_locker)
			{
                // The inner join on HazardRatingMaterial omits materials that have no rating row.
                // With skip 20 and count 10, the query returns the 21st to 30th matches in name
                // order.
                if (name != null)
				return _conn.Value.Query<MaterialModelDTO>("select Material.MaterialId, Material.CwNo, Material.Name, Material.Cas as Cas, Material.Id, HazardRating " +
															"from Material " +
															"inner join HazardRatingMaterial on Material.MaterialId = HazardRatingMaterial.MaterialId " +
															"where Name like ? collate nocase " +
															"order by Material.Name asc " +
															"limit ? offset ?", 
					_name, count, skip);

                return _conn.Value.Query<MaterialModelDTO>("select Material.MaterialId, Material.CwNo, Material.Name, Material.Cas as Cas, Material.Id, HazardRating " +
															"from Material " +
															"inner join HazardRatingMaterial on Material.MaterialId = HazardRatingMaterial.MaterialId " +
															"order by Material.Name asc " +
															"limit ? offset ?",
                    count, skip);
            }
		}

		public List<MaterialModelDTO> GetMaterialModelsByFolderId(long folderId)
		{
			lock (_locker)
			{
				// Same columns as GetMaterialModelsByName, restricted to the materials referenced
				// from one folder. Materials without a hazard rating row are also excluded here.
				return _conn.Value.Query<MaterialModelDTO>("select Material.MaterialId, Material.CwNo, Material.Name, Material.Cas, Material.Id, HazardRating " +
															"from FolderDocumentMaterialReference " +
															"inner join Material on FolderDocumentMaterialReference.MaterialId = Material.MaterialId " +
															"inner join HazardRatingMaterial on Material.MaterialId = HazardRatingMaterial.MaterialId " +
															"where FolderId = ? " +
															"order by Material.Name asc",
					folderId);
			}
		}

		public Folder GetRootFolder(string rootName)
		{
			lock (_locker)
			{
				// The name is compared in lower case, so "Root" and "ROOT" match the same system
				// folder. It returns null when none exists.
				return _conn.Value.Table<Folder>().FirstOrDefault(x => x.IsSystemFolder && x.Name.ToLower() == rootName.ToLower());
			}
		}

		public Folder GetFolderById(long folderId)
		{
			lock (_locker)
			{
				return _conn.Value.FindWithQuery<Folder>("select * from Folder where FolderId = ?", folderId);
			}
		}

		public List<FolderModelDTO> GetChildFoldersById(long folderId)
		{
			lock (_locker)
			{
				// The two correlated subqueries count, for each direct child, its own subfolders
				// and its material references, without loading them.
				return _conn.Value.Query<FolderModelDTO>("select mf.IsSystemFolder, mf.FolderId, mf.Name, mf.ParentFolderId," +
															"(select count(*) from Folder sf where sf.ParentFolderId = mf.FolderId) as SubFoldersCount," +
															"(select count(*) from FolderDocumentMaterialReference fd where fd.FolderId = mf.FolderId) as MaterialsCount " +
														"from Folder mf where ParentFolderId = ? order by mf.Name asc", 
					folderId);
			}
		}

		public bool ExecuteScriptsInTransaction(List<string> scripts)
		{
			var isSucceed = true;
			lock (_locker)
			{
				var conn = _conn.Value;
				try
				{
					// RunInTransaction rolls back and rethrows if any script throws, so either all
					// scripts apply or none do. The exception is reduced to a false result.
					conn.RunInTransaction(() =>
					{
						foreach (var script in scripts)
						{
							conn.Execute(script);
						}
					});
				}
				catch (Exception)
				{
					isSucceed = false;
				}
			}

			return isSucceed;
		}

		public RiskAssessmentInitDataScheme GetRiskAssessmentInitData()
		{
			var riskAssessmentInit = new RiskAssessmentInitDataScheme();
			try
			{
				lock (_locker)
				{
					// Passing false loads only direct children, not grandchildren.
					riskAssessmentInit.Codes = _conn.Value.GetAllWithChildren<CodeScheme>(null, false);
					riskAssessmentInit.HazardRatingCalculationTables.HazardCodesHazardRatingCalculationTable =
						_conn.Value.Table<HazardCodesHazardRatingCalculationTableScheme>().ToList();
					riskAssessmentInit.HazardRatingCalculationTables.RiskCodesHazardRatingCalculationTable =
						_conn.Value.Table<RiskCodesHazardRatingCalculationTableScheme>().ToList();


					// The matrices and domain info are treated as single-row tables.
					// FirstOrDefault yields null when the table is empty.
					riskAssessmentInit.RiskLevelMatrix = _conn.Value.Table<RiskLevelMatrixScheme>().FirstOrDefault();
					riskAssessmentInit.RiskLevelMatrixUserDefined =
						_conn.Value.Table<RiskLevelMatrixUserDefinedScheme>().FirstOrDefault();
					riskAssessmentInit.RiskParameters = _conn.Value.GetAllWithChildren<RiskParameterSheme>(null, false);
					riskAssessmentInit.RiskAssessmentDomainInfo =
						_conn.Value.Table<RiskAssessmentDomainInfoScheme>().FirstOrDefault();
				}

				return riskAssessmentInit;
			}
			catch (Exception e)
			{
				throw new NotImplementedException(e.Message);
			}
		}

		public List<Control> GetAllControlsList()
		{
			lock (_locker)
			{
				return _conn.Value.GetAllWithChildren<Control>(null, false);
			}
		}

		public void SaveControls(List<Control> controls)
		{
			lock (_locker)
			{
				if (controls != null)
				{
					_conn.Value.InsertOrReplaceAllWithChildren(controls);
				}
			}
		}

		public RiskAssessmentDomainInfoScheme GetRiskAssessmentDomainInfoScheme()
		{
			lock (_locker)
			{
				return _conn.Value.GetAllWithChildren<RiskAssessmentDomainInfoScheme>().FirstOrDefault();
			}
		}


		public List<RiskAssessmentData> SearchRiskAssessmentMaterialsByNameAsync(int skip, int count, string name)
		{
			lock (_locker)
			{
				var _name = "%" + name + "%";
				// The query text uses the class name as the table name, so it depends on the table
				// being named after RiskAssessmentDataScheme.
				var tableName = typeof(RiskAssessmentDataScheme).Name;

				var query = $"select {tableName}.MaterialId, {tableName}.ChemicalName , {tableName}.FolderId, {tableName}.FolderName, {tableName}.TableId, {tableName}.TaskName from {tableName} " +
				$"where {tableName}.MaterialId is not null ";

				var queryNameFilter = $"and {tableName}.ChemicalName like ? collate nocase ";

				var queryLimitFilter = $"order by {tableName}.ChemicalName asc limit ? offset ?";

				List<RiskAssessmentData> retVals;
				List<RiskAssessmentDataScheme> result;
                // The name pattern must come before count and skip in the argument list to match
                // the order of the ? placeholders in the combined text.
                if (name != null)
					result =
					_conn.Value.Query<RiskAssessmentDataScheme>(query + queryNameFilter + queryLimitFilter,
				_name, count, skip);
                else
					result = _conn.Value.Query<RiskAssessmentDataScheme>(query + queryLimitFilter,
						count, skip);

				// MaterialId has already been filtered to non-null in the SQL. FolderId has not,
				// so a row with a null FolderId is skipped here.
				retVals = result.Where(i => i.FolderId.HasValue).Select(i => new RiskAssessmentData()
                {
                    MaterialId = i.MaterialId.Value,
                    ChemicalName = i.ChemicalName,
                    FolderId = i.FolderId.Value,
                    FolderName = i.FolderName,
					TableId = i.TableId,
                    TaskName = i.TaskName
                }).ToList();
                return retVals;
			}
		}

		public List<RiskAssessmentData> GetRiskAssessmentMaterialsByFolderIdAsync(long folderId)
		{
			lock (_locker)
			{
				// Where on a sqlite-net table query never returns null, so an absent folder is
				// detected by FirstOrDefault returning null and yields an empty list rather than
				// null.
				var isFolderExist = _conn.Value.Table<RiskAssessmentFolderDataScheme>().Where(x => x.FolderId == folderId)?.FirstOrDefault();
				if (isFolderExist == null)
					return new List<RiskAssessmentData>();

				// Fills the folder's RiskAssessmentsData from the related rows. Before this call
				// the collection is not loaded.
				_conn.Value.GetChildren(isFolderExist);

				var retVals = new List<RiskAssessmentData>();
				var ll = isFolderExist.RiskAssessmentsData;
				if (ll != null)
				{
					// Rows without a FolderId are dropped because the result type takes a non-null
					// FolderId.
					ll.Where(x => x.FolderId.HasValue).ToList().ForEach(x =>
					{
						retVals.Add(new RiskAssessmentData()
						{
							ChemicalName = x.ChemicalName,
							MaterialId = x.MaterialId,
							FolderId = x.FolderId.Value,
							FolderName = x.FolderName,
							Id = x.Id,
							TableId = x.TableId,
							TaskName = x.TaskName
						});
					});
				}

				return retVals;
			}
		}

		public bool UpdateDatabaseToVersion2()
		{
			try
			{
				lock (_locker)
				{
					// Dropping the three tables discards their rows. The other tables are created
					// only where missing, so their data survives the upgrade.
					_conn.Value.DropTable<Control>();
					_conn.Value.DropTable<NewTaskScheme>();
					_conn.Value.DropTable<SubTaskScheme>();

					_conn.Value.CreateTable<Control>();
					_conn.Value.CreateTable<NewTaskScheme>();
					_conn.Value.CreateTable<SubTaskScheme>();
					_conn.Value.CreateTable<TaskExtraLogicScheme>();

					_conn.Value.CreateTable<CodeModelScheme>();
					_conn.Value.CreateTable<CodeScheme>();
					_conn.Value.CreateTable<HazardCodesHazardRatingCalculationTableScheme>();
					_conn.Value.CreateTable<RiskCodesHazardRatingCalculationTableScheme>();
					_conn.Value.CreateTable<RiskLevelMatrixScheme>();
					_conn.Value.CreateTable<RiskLevelMatrixUserDefinedScheme>();
					_conn.Value.CreateTable<RiskParameterValueScheme>();
					_conn.Value.CreateTable<RiskParameterSheme>();
					_conn.Value.CreateTable<RiskAssessmentDomainInfoScheme>();
					_conn.Value.CreateTable<RiskAssessmentDataScheme>();
					_conn.Value.CreateTable<RiskAssessmentFolderDataScheme>();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool UpdateDatabaseToVersion3()
		{
			try
			{
				lock (_locker)
				{
					// Recreating Folder empties it, so folders must be restored later, for example
					// by synchronization.
					_conn.Value.DropTable<Folder>();
					_conn.Value.CreateTable<Folder>();

				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool UpdateDatabaseToVersion4()
		{
			try
			{
				lock (_locker)
				{
					// Identical to the version 3 step. Any failure becomes false, and the version
					// is not changed here.
					_conn.Value.DropTable<Folder>();
					_conn.Value.CreateTable<Folder>();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void UpdateDatabaseFromMigrationScript(int currentDbVersion, int versionToUpdate)
		{
			// The connection is read outside the lock here. The scripts themselves run under the
			// lock in ExecuteScriptsInTransaction.
			var migrationScripts = new MigrationScripts(currentDbVersion, _conn.Value);
			var scripts = migrationScripts.GetRequiredScripts(currentDbVersion, versionToUpdate);
			var isExecuted = ExecuteScriptsInTransaction(scripts);
			// The version is stamped only when every script committed. On failure it stays at
			// currentDbVersion, so the same scripts are selected again on the next attempt.
			if (isExecuted)
			{
				SetDatabaseVersion(versionToUpdate);
			}
		}

		public RiskAssessmentDataScheme GetRiskAssessmentDataById(long id)
		{
			lock (_locker)
			{
				// Looks the row up by TableId, not Id, and returns null when none matches.
				return _conn.Value.Table<RiskAssessmentDataScheme>().FirstOrDefault(x => x.TableId == id);
			}
		}

		public int UpdateRiskAssessmentDataAndId(int newId, RiskAssessmentData data)
		{
			lock (_locker)
			{
				// Builds a fresh row from the DTO with the given Id. Update matches on the primary
				// key and returns the number of rows changed, which is 0 when no row matches.
				var factory = Mapper.Map<RiskAssessmentDataScheme>(data);
				factory.Id = newId;
				return _conn.Value.Update(factory);
			}
		}
		public Material GetMaterialsById(long id)
		{
			lock (_locker)
			{
				return _conn.Value.Table<Material>().FirstOrDefault(x => x.Id == id);
			}
		}

		public string SaveSynchtonizationData(UserData userData)
		{
			lock (_locker)
			{
				try
				{
					// Deleting and refilling run in one transaction. An exception anywhere rolls
					// back the deletes too, so the previous data is kept.
					_conn.Value.RunInTransaction(() => { SaveSynchtonizationDataAction(userData); });
				}
				catch (Exception e)
				{
					// The caller gets the exception message on failure and null on success, rather
					// than a thrown exception.
					return e.Message;
				}
			}

			return null;
		}

		/// <summary>
		/// Takes no lock itself. Both callers already hold _locker. It clears the same tables that
		/// CreateDatabaseIfNotExist creates, without dropping them.
		/// </summary>
		void DeleteAllDataAction()
		{
			_conn.Value.DeleteAll<Control>();
			_conn.Value.DeleteAll<FolderDocumentMaterialReference>();
			_conn.Value.DeleteAll<Folder>();
			_conn.Value.DeleteAll<HazardRatingMaterial>();
			_conn.Value.DeleteAll<Material>();
			_conn.Value.DeleteAll<NewTaskScheme>();
			_conn.Value.DeleteAll<SubTaskScheme>();
			_conn.Value.DeleteAll<TaskExtraLogicScheme>();
			_conn.Value.DeleteAll<CodeModelScheme>();
			_conn.Value.DeleteAll<CodeScheme>();
			_conn.Value.DeleteAll<HazardCodesHazardRatingCalculationTableScheme>();
			_conn.Value.DeleteAll<RiskCodesHazardRatingCalculationTableScheme>();
			_conn.Value.DeleteAll<RiskLevelMatrixScheme>();
			_conn.Value.DeleteAll<RiskLevelMatrixUserDefinedScheme>();
			_conn.Value.DeleteAll<RiskParameterValueScheme>();
			_conn.Value.DeleteAll<RiskParameterSheme>();
			_conn.Value.DeleteAll<RiskAssessmentDomainInfoScheme>();
			_conn.Value.DeleteAll<RiskAssessmentDataScheme>();
			_conn.Value.DeleteAll<RiskAssessmentFolderDataScheme>();
		}

		void SaveSynchtonizationDataAction(UserData userData)
		{
			// Everything is cleared first, so rows that are missing from userData do not survive
			// the sync.
			DeleteAllDataAction();
			SaveAll(userData.Controls);
			SaveAll(userData.FolderDocumentMaterialReferences);
			SaveAll(userData.Folders);
			SaveAll(userData.HazardRatingMaterials);
			SaveAll(userData.Materials);
			// Tasks and risk assessment info arrive as domain models and are mapped to their
			// storage schemes before saving with children.
			SaveNewTasks(Mapper.Map<List<NewTaskScheme>>(userData.NewTasks));
			SaveRiskAssessmentInfo(Mapper.Map<RiskAssessmentInfoScheme>(userData.RiskAssessmentsInfo));
		}

		public void SaveFolders(List<Folder> folder)
		{
			lock (_locker)
			{
				// Writes the folders together with their children.
				_conn.Value.InsertOrReplaceAllWithChildren(folder);
			}
		}
	}
}
