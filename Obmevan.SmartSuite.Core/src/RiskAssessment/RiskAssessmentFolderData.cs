/*
 * Groups one folder's risk assessment records under its id, and RiskAssessmentInfo.Count sums
 * these lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskAssessmentFolderData
    {
        [DataMember]
        public long FolderId { get; set; }
        [DataMember]
        public List<RiskAssessmentData> RiskAssessmentsData { get; set; }
    }
}
