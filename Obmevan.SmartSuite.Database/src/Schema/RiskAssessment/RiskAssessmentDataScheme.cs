/*
 * Maps one stored risk assessment row, keyed by an auto-incremented TableId and tied to its folder
 * through FolderId. Most fields are nullable, so a row can hold an assessment that is only partly
 * filled. Plural values such as Controls, RiskCodes, HazardCodes and PPEImagesIds are each kept in
 * a single string column. The ManyToOne navigation lets the relationship extensions load the
 * owning RiskAssessmentFolderDataScheme.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskAssessmentDataScheme")]

  public class RiskAssessmentDataScheme
  {
    /// <summary>
    /// SQLite assigns TableId on insert, so it is separate from Id below, which is an ordinary
    /// nullable column.
    /// </summary>
    [AutoIncrement, PrimaryKey]
    public int TableId { get; set; }
    public long? MaterialId { get; set; }
    /// <summary>
    /// Refers to RiskAssessmentFolderDataScheme.FolderId, the primary key of that table; a null
    /// value leaves the row with no parent folder.
    /// </summary>
    [ForeignKey(typeof(RiskAssessmentFolderDataScheme))]
    public long? FolderId { get; set; }
    public long? TaskId { get; set; }
    public string Controls { get; set; }
    public int? OperatingTemperature { get; set; }
    public int? Volatility { get; set; }
    public int? Dustiness { get; set; }
    public int? ScaleOfUse { get; set; }
    public int? FrequencyOfUseDaily { get; set; }
    public int? FrequencyOfUseHour { get; set; }
    public double? MeltingPoint { get; set; }
    public double? BoilingPoint { get; set; }
    public int? HazardRating { get; set; }
    public int? RiskRating { get; set; }
    /// <summary>
    /// This is not the key and may be null, unlike TableId.
    /// </summary>
    public int? Id { get; set; }
    public string State { get; set; }
    public bool? DomesticUse { get; set; }
    public bool Training { get; set; }
    public bool Hs { get; set; }
    public string FolderName { get; set; }
    public string ChemicalName { get; set; }
    public string TaskName { get; set; }
    public string RiskCodes { get; set; }
    public string HazardCodes { get; set; }
    public string PPEImagesIds { get; set; }
    /// <summary>
    /// Assessment dates are stored as strings, whereas MaterialMsdsDate below is a nullable
    /// DateTime.
    /// </summary>
    public string AssessmentDate { get; set; }
    public string ReAssessmentDate { get; set; }
    public string OperatingProcedure { get; set; }
    public string PersonsExposed { get; set; }
    public string ApprovedBy { get; set; }
    public string AssessedBy { get; set; }
    public string Code { get; set; }
    public bool HasApproverSignature { get; set; }
    public bool HasAssessorSignature { get; set; }
    public string PersonsAtRisk { get; set; }

    /// <summary>
    /// Public setters, so sqlite-net stores these flags at sync.
    /// </summary>
    public bool HasGoldDataAvailable { get; set; }
    
    /// <summary>
    /// Like the flag above, these have public setters so that they are written as columns.
    /// </summary>
    public bool HasUgdDataAvailable { get; set; }

    public bool HasVgdDataAvailable { get; set; }

    public bool HasUgd { get; set; }
    public bool HasVgd { get; set; }
    public long? MsdsId { get; set; }
    public string CwNumber { get; set; }
    public int? JobId { get; set; }
    public string JobName { get; set; }
    public string PackagingGroup { get; set; }
    public string DangerousGoodsClass { get; set; }
    public string DangerousGoodsSubRisk1 { get; set; }
    public string DangerousGoodsSubRisk2 { get; set; }
    public string AtmosphericPreassure { get; set; }
    public DateTime? MaterialMsdsDate { get; set; }

    /// <summary>
    /// Filled only when relationships are loaded, and left out of JSON because the folder's
    /// RiskAssessmentsData list points back to this row.
    /// </summary>
    [ManyToOne]
    [JsonIgnore]
    public RiskAssessmentFolderDataScheme RiskAssessmentFolderDataScheme { get; set; }
  }
}
