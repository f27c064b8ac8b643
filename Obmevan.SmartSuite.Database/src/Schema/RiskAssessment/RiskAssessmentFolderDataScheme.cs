/*
 * Maps one folder's risk assessments, keyed by FolderId, and cascades all operations to its
 * RiskAssessmentDataScheme rows, which point back through their own FolderId.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskAssessmentFolderDataScheme")]
  public class RiskAssessmentFolderDataScheme
  {
    /// <summary>
    /// Id is not the key and is not serialised; FolderId identifies the folder.
    /// </summary>
    [JsonIgnore]
    public int Id { get; set; }
    [PrimaryKey]
    public long FolderId { get; set; }
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<RiskAssessmentDataScheme> RiskAssessmentsData { get; set; }
  }  
}
