/*
 * Maps a RiskCodesHazardRatingCalculationTable row that holds a hazard rating and an IsSGroup flag
 * for each code.
 */
using SQLite;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskCodesHazardRatingCalculationTable")]
  public class RiskCodesHazardRatingCalculationTableScheme
  {
    [PrimaryKey]
    public string Code { get; set; }
    public int HazardRating { get; set; }
    public bool IsSGroup { get; set; }
  }
}
