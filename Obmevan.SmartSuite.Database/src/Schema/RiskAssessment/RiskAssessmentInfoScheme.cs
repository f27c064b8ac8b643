/*
 * Bundles the folders' risk assessments with the risk assessment parameters into one payload.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  public class RiskAssessmentInfoScheme
  {
    public List<RiskAssessmentFolderDataScheme> RiskAssessments { get; set; }
    public RiskAssessmentInitDataScheme RiskAssessmentParameters { get; set; }
  }
}
