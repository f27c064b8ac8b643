/*
 * Maps a user-defined counterpart of the risk level matrix, with the same solid and liquid string
 * columns.
 */
using SQLite;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskLevelMatrixUserDefinedScheme")]
  public class RiskLevelMatrixUserDefinedScheme
  {
    public string SolidMatrix { get; set; }
    public string LiquidMatrix { get; set; }
  }
}
