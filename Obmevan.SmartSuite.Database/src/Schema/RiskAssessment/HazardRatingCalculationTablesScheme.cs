/*
 * Bundles the rows of the hazard-code rating table and the risk-code rating table into one object,
 * which forms part of the risk assessment setup data.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  public class HazardRatingCalculationTablesScheme
  {
    public List<HazardCodesHazardRatingCalculationTableScheme> HazardCodesHazardRatingCalculationTable { get; set; }
    public List<RiskCodesHazardRatingCalculationTableScheme> RiskCodesHazardRatingCalculationTable { get; set; }
  }
}
