/*
 * Data-contract parameter and its values, both given fixed contract names and an empty namespace
 * so the serialized names carry no namespace. Convert turns each parameter into a Barrel keyed by
 * Name and each value into a BarrelValue.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract(Name = "RiskParameter", Namespace = "")]
    public class RiskParameter
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember(Name = "Values")]
        public IEnumerable<RiskParameterValue> Values { get; set; }
    }

    [DataContract(Name = "RiskParameterValue", Namespace = "")]
    public class RiskParameterValue
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember(Name = "CalculatingValue")]
        public int CalculatingValue { get; set; }

        [DataMember(Name = "Value")]
        public int Value { get; set; }

        [DataMember(Name = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// Convert does not read this member, though it does use the value's Name, ids, numbers and
        /// Type.
        /// </summary>
        [DataMember(Name = "ParameterName")]
        public string ParameterName { get; set; }

        [DataMember(Name = "ParameterId")]
        public int ParameterId { get; set; }
    }
}
