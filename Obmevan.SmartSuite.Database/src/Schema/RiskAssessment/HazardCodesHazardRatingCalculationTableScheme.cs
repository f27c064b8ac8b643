/*
 * Maps a HazardCodesHazardRatingCalculationTable row that holds a hazard rating and an IsSGroup
 * flag for each code.
 */
using SQLite;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("HazardCodesHazardRatingCalculationTable")]
  public class HazardCodesHazardRatingCalculationTableScheme
  {
    [PrimaryKey]
    public string Code { get; set; }
    public int HazardRating { get; set; }
    public bool IsSGroup { get; set; }
  }
}
