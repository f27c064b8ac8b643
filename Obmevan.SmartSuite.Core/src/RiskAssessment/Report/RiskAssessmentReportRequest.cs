/*
 * Data-contract payload of assessment inputs, report headings and chemical details for a risk
 * assessment report. It shares member names with RiskAssessmentData but not their shapes. Here
 * frequency, scale of use and dustiness or volatility are strings, dates are strings, and persons
 * at risk are plain strings instead of PersonsAtRiskInfo objects. No constructor initializes
 * anything, so every list is null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report
{
    [DataContract]
    public class RiskAssessmentReportRequest
    {
        [DataMember]
        public int? HazardRating { get; set; }
        [DataMember]
        public int? OperatingTemperature { get; set; }
        [DataMember]
        public int? RiskRating { get; set; }
        [DataMember]
        public int? TaskChemicalId { get; set; }
        /// <summary>
        /// Text form of this value, whereas RiskAssessmentData stores the member of the same name
        /// as an int.
        /// </summary>
        [DataMember]
        public string FrequencyOfUseDaily { get; set; }
        [DataMember]
        public string FrequencyOfUseHour { get; set; }
        [DataMember]
        public string ScaleOfUse { get; set; }
        /// <summary>
        /// One string here, whereas RiskAssessmentData keeps Dustiness and Volatility as two
        /// separate ints.
        /// </summary>
        [DataMember]
        public string DustinessOrVolatility { get; set; }
        [DataMember]
        public int? AdoptedControlLevel { get; set; }
        [DataMember]
        public string AdoptedControl { get; set; }
        /// <summary>
        /// Plain bool here, while RiskAssessmentData.DomesticUse is bool?, so an unassigned value
        /// reads as false.
        /// </summary>
        [DataMember]
        public bool DomesticUse { get; set; }
        [DataMember]
        public bool Training { get; set; }
        [DataMember]
        public int? RespiratoryProtection { get; set; }
        [DataMember]
        public string FolderName { get; set; }
        [DataMember]
        public string TaskName { get; set; }
        [DataMember]
        public List<string> PersonAtRisk { get; set; }
        [DataMember]
        public List<int> PPEImagesIds { get; set; }

        //REPORT MEMBERS
        [DataMember]
        public string AssessmentDate { get; set; }
        [DataMember]
        public string ReAssessmentDate { get; set; }
        [DataMember]
        public string ApprovedBy { get; set; }
        [DataMember]
        public string AssessedBy { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string OperatingProcedure { get; set; }
        [DataMember]
        public string JobName { get; set; }
        /// <summary>
        /// Plain int that stays 0 when not assigned. RiskAssessmentDomainInfo carries a member with
        /// the same name.
        /// </summary>
        [DataMember]
        public int CalculationLogic { get; set; }
        //TASK CHEMICAL DATA
        [DataMember]
        public string CwNumber { get; set; }
        /// <summary>
        /// This is a long?, matching RiskAssessmentData.MsdsId, while MsdsFormatId and the other
        /// ids below are int?.
        /// </summary>
        [DataMember]
        public long? MsdsId { get; set; }
        [DataMember]
        public bool HasVgd { get; set; }
        [DataMember]
        public bool HasUgd { get; set; }
        [DataMember]
        public string PhysicalState { get; set; }
        [DataMember]
        public string PersonsExposed { get; set; }
        [DataMember]
        public int? FolderId { get; set; }
        [DataMember]
        public int? CountryId { get; set; }
        [DataMember]
        public int? LanguageId { get; set; }
        [DataMember]
        public int? MsdsFormatId { get; set; }
        [DataMember]
        public double? BoilingPoint { get; set; }
        [DataMember]
        public double? MeltingPoint { get; set; }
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
        public List<string> RiskCodes { get; set; }
    }
}
