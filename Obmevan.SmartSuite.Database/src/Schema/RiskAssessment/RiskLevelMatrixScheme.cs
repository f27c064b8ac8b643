/*
 * Maps the RiskLevelMatrix table, which keeps separate solid and liquid matrices as strings.
 */
using SQLite;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskLevelMatrix")]
  public class RiskLevelMatrixScheme
  {
    public string SolidMatrix { get; set; }
    public string LiquidMatrix { get; set; }
  }
}
