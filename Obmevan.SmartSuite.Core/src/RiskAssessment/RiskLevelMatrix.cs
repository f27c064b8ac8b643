/*
 * Solid and liquid risk matrices held as JSON text, which Convert parses into four-level byte
 * arrays.
 */
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskLevelMatrix
    {
        [DataMember]
        public string SolidMatrix { get; set; }

        [DataMember]
        public string LiquidMatrix { get; set; }
    }
}
