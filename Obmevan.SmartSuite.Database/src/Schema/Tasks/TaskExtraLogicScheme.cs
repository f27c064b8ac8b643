/*
 * Maps extra settings for each task, keyed by TaskId, which SubTaskScheme.Id refers to; the
 * document, PPE image and barrel fields are plain strings.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.Tasks
{
    [Table("TaskExtraLogic")]
    public class TaskExtraLogicScheme
    {
        [PrimaryKey]
        public int TaskId { get; set; }
        public string ControlDocuments { get; set; }
        public int ControlId { get; set; }
        public string PPEImageIds { get; set; }
        public string Barrels { get; set; }
    };
}
