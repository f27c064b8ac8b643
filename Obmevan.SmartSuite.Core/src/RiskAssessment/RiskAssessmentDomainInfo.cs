/*
 * Data-contract pair of integer modes carried inside RiskAssessmentInitData, where the empty
 * constructor leaves both at 0.
 */
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskAssessmentDomainInfo
    {
        [DataMember]
        public int DataUsageMode { get; set; }
        [DataMember]
        public int CalculationLogic { get; set; }

        public RiskAssessmentDomainInfo()
        {
        }
    }
}
