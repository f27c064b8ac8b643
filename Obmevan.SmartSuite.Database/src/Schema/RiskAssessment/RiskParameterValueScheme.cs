/*
 * Maps one value of a risk parameter, keyed by its own Id and tied to the parent through
 * ParameterId, with separate Value and CalculatingValue integers.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskParameterValue")]
  public class RiskParameterValueScheme
  {
    [PrimaryKey]
    public int Id { get; set; }
    public string Name { get; set; }
    public int CalculatingValue { get; set; }
    public int Value { get; set; }
    public string Type { get; set; }
    public string ParameterName { get; set; }
    [ForeignKey(typeof(RiskParameterSheme))]
    public int ParameterId { get; set; }
    /// <summary>
    /// The parent navigation is left out of JSON so that serialising does not loop back through the
    /// parent's Values list.
    /// </summary>
    [ManyToOne]
    [JsonIgnore]
    public RiskParameterSheme RiskParameter { get; set; }
  }
}
