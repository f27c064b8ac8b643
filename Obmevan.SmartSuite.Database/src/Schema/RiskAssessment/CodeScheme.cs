/*
 * Maps the Code table, with one row per CodeType, which owns its CodeModelScheme rows through a
 * one-to-many relation that cascades all operations.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("Code")]
  public class CodeScheme
  {
    /// <summary>
    /// Id is neither the key nor serialised; CodeType identifies the row.
    /// </summary>
    [JsonIgnore]
    public int Id { get; set; }
    [PrimaryKey]
    public string CodeType { get; set; }
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<CodeModelScheme> CodeData { get; set; }
  }
}
