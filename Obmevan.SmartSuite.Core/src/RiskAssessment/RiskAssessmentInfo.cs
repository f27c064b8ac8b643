/*
 * Top-level container of per-folder assessment lists together with the shared calculation
 * parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskAssessmentInfo
    {
        [DataMember]
        public List<RiskAssessmentFolderData> RiskAssessments { get; set; }
        [DataMember]
        public RiskAssessmentInitData RiskAssessmentParameters { get; set; }
        /// <summary>
        /// Sums each folder's list size, treating a null folder or a null list as 0. For example,
        /// lists of 2, null and 3 give 5. RiskAssessments itself must be non-null. IgnoreDataMember
        /// keeps this value out of the serialized form.
        /// </summary>
        [IgnoreDataMember]
        public int Count
        {
            get
            {
                var result = 0;
                foreach (var folder in RiskAssessments)
                {
                    result += folder?.RiskAssessmentsData?.Count ?? 0;
                }
                return result;
            }
        }

        public override string ToString()
        {
            return $"RA count: {Count}";
        }
    }
}
