/*
 * Mutable record of one chemical risk assessment, holding its inputs, ratings, report fields and
 * text renderings, plus two notification hooks. Members marked DataMember form the serialized
 * contract. The verbose text members carry JsonIgnore and no DataMember, so they are left out of
 * serialization. Callers raise RequiresRecalculation or ChangeTask on this object, and whatever
 * subscribed to the matching event reacts. The object itself computes only two rating labels and
 * ToString.
 */
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.EventArguments;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskAssessmentData
    {
        [DataMember]
        public long? MaterialId { get; set; }
        [DataMember]
        public long FolderId { get; set; }
        [DataMember]
        public long? TaskId { get; set; }
        /// <summary>
        /// The constructor initializes this list as empty. RiskCodes, HazardCodes and PPEImagesIds
        /// get no such default and stay null until set.
        /// </summary>
        [DataMember]
        public List<int> Controls { get; set; }
        [DataMember]
        public int? OperatingTemperature { get; set; }
        /// <summary>
        /// These inputs are stored as ints here, whereas SaveRiskAssessmentRequest and
        /// RiskAssessmentReportRequest carry them as strings.
        /// </summary>
        [DataMember]
        public int Volatility { get; set; }
        [DataMember]
        public int Dustiness { get; set; }
        [DataMember]
        public int ScaleOfUse { get; set; }
        [DataMember]
        public int FrequencyOfUseDaily { get; set; }
        [DataMember]
        public int FrequencyOfUseHour { get; set; }
        [DataMember]
        public double? MeltingPoint { get; set; }
        [DataMember]
        public double? BoilingPoint { get; set; }
        [DataMember]
        public int? HazardRating { get; set; }
        [DataMember]
        public int? RiskRating { get; set; }
        [DataMember]
        public int? Id { get; set; }
        [DataMember]
        public int TableId { get; set; }
        [DataMember]
        public string State { get; set; }
        /// <summary>
        /// Nullable, so an unset value can be told apart from false, whereas the report request
        /// uses a plain bool.
        /// </summary>
        [DataMember]
        public bool? DomesticUse { get; set; }
        [DataMember]
        public bool Training { get; set; }
        [DataMember]
        public bool Hs { get; set; }
        [DataMember]
        public string FolderName { get; set; }
        [DataMember]
        public string ChemicalName { get; set; }
        [DataMember]
        public string TaskName { get; set; }
        [DataMember]
        public List<string> RiskCodes { get; set; }
        [DataMember]
        public List<string> HazardCodes { get; set; }
        [DataMember]
        public List<int> PPEImagesIds { get; set; }

        //REPORT MEMBERS
        [DataMember]
        public string AssessmentDate { get; set; }
        [DataMember]
        public string ReAssessmentDate { get; set; }
        [DataMember]
        public string OperatingProcedure { get; set; }
        [DataMember]
        public string PersonsExposed { get; set; }
        [DataMember]
        public string ApprovedBy { get; set; }
        [DataMember]
        public string AssessedBy { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public bool HasApproverSignature { get; set; }
        [DataMember]
        public bool HasAssessorSignature { get; set; }
        [DataMember]
        public List<PersonsAtRiskInfo> PersonsAtRisk { get; set; }
        /// <summary>
        /// The setter is internal, so code outside this assembly can read these three flags but
        /// cannot assign them.
        /// </summary>
        [DataMember]
        public bool HasGoldDataAvailable { get; internal set; }
        [DataMember]
        public bool HasUgdDataAvailable { get; internal set; }
        [DataMember]
        public bool HasVgdDataAvailable { get; internal set; }
        [DataMember]
        public bool HasUgd { get; set; }
        [DataMember]
        public bool HasVgd { get; set; }
        [DataMember]
        public long? MsdsId { get; set; }
        [DataMember]
        public string CwNumber { get; set; }
        [DataMember]
        public int? JobId { get; set; }
        [DataMember]
        public string JobName { get; set; }
        [DataMember]
        public string PackagingGroup { get; set; }
        [DataMember]
        public string DangerousGoodsClass { get; set; }
        [DataMember]
        public string DangerousGoodsSubRisk1 { get; set; }
        [DataMember]
        public string DangerousGoodsSubRisk2 { get; set; }
        [DataMember]
        public string AtmosphericPreassure { get; set; }
        [DataMember]
        public DateTime? MaterialMsdsDate { get; set; }

        //VERBOSE MEMBERS
        [JsonIgnore]
        public string DustinessText { get; set; }
        [JsonIgnore]
        public string ScaleOfUseText { get; set; }
        [JsonIgnore]
        public string VolatilityText { get; set; }
        [JsonIgnore]
        public string FrequencyOfUseDailyText { get; set; }
        [JsonIgnore]
        public string FrequencyOfUseHourText { get; set; }
        /// <summary>
        /// Maps a rating of 5 to "4+", any other value to its digits, and a missing rating to "0".
        /// For example, 3 gives "3" and 5 gives "4+".
        /// </summary>
        [JsonIgnore]
        public string RiskRatingText => this.RiskRating.HasValue ? this.RiskRating.Value == 5 ? "4+" : this.RiskRating.Value.ToString() : "0";
        /// <summary>
        /// Applies the same rule as RiskRatingText to HazardRating.
        /// </summary>
        [JsonIgnore]
        public string HazardRatingText => this.HazardRating.HasValue ? this.HazardRating.Value == 5 ? "4+" : this.HazardRating.Value.ToString() : "0";
        [JsonIgnore]
        public string PhysicalState { get; set; }
        [JsonIgnore]
        public List<int> PPEImagesFromTaskExtraLogic { get; set; }

        /// <summary>
        /// Raised only through RequiresRecalculation, and with no subscriber the call does nothing.
        /// </summary>
        public event EventHandler RequiresRecalculationRisksEvent;

        public void RequiresRecalculation()
        {
            RequiresRecalculationRisksEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<TaskExtraLogicEventArgs> TaskChangeEvent;

        /// <summary>
        /// Wraps the given SubTask in TaskExtraLogicEventArgs and passes it to TaskChangeEvent
        /// subscribers. With none attached, nothing happens.
        /// </summary>
        public void ChangeTask(SubTask taskExtraLogic)
        {
            TaskChangeEvent?.Invoke(this, new TaskExtraLogicEventArgs(taskExtraLogic));
        }

        /// <summary>
        /// Only Controls and PersonsAtRisk are created here. DataContractSerializer does not run
        /// constructors, so after that kind of deserialization these two can also be null if they
        /// are absent from the input.
        /// </summary>
        public RiskAssessmentData()
        {
            Controls = new List<int>();
            PersonsAtRisk = new List<PersonsAtRiskInfo>();
        }

        /// <summary>
        /// Interpolates name, material id and folder, with null values rendering as empty. For
        /// example: "X: MaterialId = 42, Located: Store".
        /// </summary>
        public override string ToString()
        {
            return $"{ChemicalName}: MaterialId = {MaterialId}, Located: {FolderName}";
        }
    }
}
