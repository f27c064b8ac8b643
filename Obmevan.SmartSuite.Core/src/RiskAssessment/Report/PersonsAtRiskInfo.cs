/*
 * Data-contract record pairing a reference id with the id and text of a potentially-at-risk entry,
 * plus a Cp string. RiskAssessmentData holds a list of these.
 */
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report
{
    [DataContract]
    public class PersonsAtRiskInfo
    {
        [DataMember]
        public int ReferenceId { get; set; }
        [DataMember]
        public int PotentiallyAtRiskId { get; set; }
        [DataMember]
        public string PotentiallyAtRisk { get; set; }
        [DataMember]
        public string Cp { get; set; }
    }
}
