/*
 * Maps a CodeModel row keyed by Code, whose Type column holds the CodeType of its parent
 * CodeScheme so the relationship extensions can join the two.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("CodeModel")]
  public class CodeModelScheme
  {
    [PrimaryKey]
    public string Code { get; set; }
    public int Hazard { get; set; }
    public int Id { get; set; }
    public bool SGroup { get; set; }
    public string Text { get; set; }
    [ForeignKey(typeof(CodeScheme))]
    public string Type { get; set; } //CodeType
    /// <summary>
    /// The parent navigation is left out of JSON, because the parent's CodeData list points back
    /// here and serialising would otherwise loop.
    /// </summary>
    [ManyToOne]
    [JsonIgnore]
    public CodeScheme CodeObject { get; set; }
  }
}
