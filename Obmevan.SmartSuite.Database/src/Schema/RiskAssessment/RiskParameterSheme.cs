/*
 * Maps a named risk parameter keyed by Id, which owns its values through a one-to-many relation to
 * RiskParameterValueScheme that cascades all operations.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskParameter")]
  public class RiskParameterSheme
  {
    [PrimaryKey]
    public int Id { get; set; }
    public string Name { get; set; }
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<RiskParameterValueScheme> Values { get; set; }
  }
}
