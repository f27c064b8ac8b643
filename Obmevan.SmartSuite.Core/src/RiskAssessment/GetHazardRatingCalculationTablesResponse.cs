using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    /// <summary>
    /// Hazard ratings given by hazard codes and by risk codes.
    /// </summary>
    public class GetHazardRatingCalculationTablesResponse
    {
        public List<HazardRatingCode> HazardCodesHazardRatingCalculationTable { get; set; }

        public List<HazardRatingCode> RiskCodesHazardRatingCalculationTable { get; set; }
    }

    /// <summary>
    /// The hazard rating one code gives.
    /// </summary>
    public class HazardRatingCode
    {
        public string Code { get; set; }

        public int HazardRating { get; set; }

        public bool IsSGroup { get; set; }
    }
}
