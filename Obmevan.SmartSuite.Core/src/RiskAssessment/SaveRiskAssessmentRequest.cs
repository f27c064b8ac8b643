/*
 * Data-contract payload for saving one assessment. Unlike RiskAssessmentData, it carries
 * dustiness, volatility, scale and both frequencies as strings and the task as a single nullable
 * int. Id and FolderId are plain ints rather than int? and long. No constructor initializes the
 * lists, so Controls and PPEImages are null unless set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class SaveRiskAssessmentRequest
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int FolderId { get; set; }
        [DataMember]
        public List<int> Controls { get; set; }
        [DataMember]
        public string Dustiness { get; set; }
        [DataMember]
        public string FrequencyOfUseInDays { get; set; }
        [DataMember]
        public string FrequencyOfUseInHours { get; set; }
        [DataMember]
        public int? HazardRating { get; set; }
        [DataMember]
        public string MaterialState { get; set; }
        [DataMember]
        public int? OperatingTemperature { get; set; }
        [DataMember]
        public int? RiskRating { get; set; }
        [DataMember]
        public string ScaleOfUse { get; set; }
        [DataMember]
        public int? Task { get; set; }
        [DataMember]
        public string Volatility { get; set; }
        [DataMember]
        public List<int> PPEImages { get; set; } 
        [DataMember]
        public long? MaterialId { get; set; }
        [DataMember]
        public long? MsdsId { get; set; }
        /// <summary>
        /// Nullable DateTime, matching RiskAssessmentData.MaterialMsdsDate under a different name.
        /// </summary>
        [DataMember]
        public DateTime? MsdsDate { get; set; }
    }
}
