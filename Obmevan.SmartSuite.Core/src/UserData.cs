/*
 * Holds the result of one synchronization run. LocalStorage.SaveUserDataAsync passes all of it to
 * the SQLite store, then caches SdsSettings separately.
 */
using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.Tasks;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Everything a synchronization stores for offline use.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// Stored in the key-value cache instead of a table, and only after the table save reports
        /// no error.
        /// </summary>
        public SdsSettings SdsSettings { get; set; }

        public List<Control> Controls { get; set; }

        public List<FolderDocumentMaterialReference> FolderDocumentMaterialReferences { get; set; }

        public List<Folder> Folders { get; set; }

        public List<HazardRatingMaterial> HazardRatingMaterials { get; set; }

        public List<Material> Materials { get; set; }

        public List<NewTask> NewTasks { get; set; }

        public RiskAssessmentInfo RiskAssessmentsInfo { get; set; }
    }
}
