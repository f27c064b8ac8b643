/*
 * Collects the reference data for risk assessment: codes, both rating tables, the standard and
 * user-defined risk level matrices, risk parameters and domain settings.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  public class RiskAssessmentInitDataScheme
  {
    /// <summary>
    /// Each member starts as an empty list or a new object, so a new instance returns no nulls from
    /// these properties until a caller assigns one.
    /// </summary>
    public RiskAssessmentInitDataScheme()
    {
      Codes = new List<CodeScheme>();
      HazardRatingCalculationTables = new HazardRatingCalculationTablesScheme();
      RiskLevelMatrix = new RiskLevelMatrixScheme();
      RiskLevelMatrixUserDefined = new RiskLevelMatrixUserDefinedScheme();
      RiskParameters = new List<RiskParameterSheme>();
      RiskAssessmentDomainInfo = new RiskAssessmentDomainInfoScheme();
    }

    public List<CodeScheme> Codes { get; set; }
    public HazardRatingCalculationTablesScheme HazardRatingCalculationTables { get; set; }
    public RiskLevelMatrixScheme RiskLevelMatrix { get; set; }
    public RiskLevelMatrixUserDefinedScheme RiskLevelMatrixUserDefined { get; set; }
    public List<RiskParameterSheme> RiskParameters { get; set; }
    public RiskAssessmentDomainInfoScheme RiskAssessmentDomainInfo { get; set; }
  }
}
