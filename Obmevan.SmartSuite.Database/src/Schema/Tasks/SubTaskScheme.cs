/*
 * Maps a sub-task keyed by Name, tied to its NewTaskScheme through CategoryId and to its
 * TaskExtraLogicScheme through Id, which matches that table's TaskId key.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Obmevan.SmartSuite.Database.Schema.Tasks
{
    [Table("SubTask")]
    public class SubTaskScheme
    {
        /// <summary>
        /// Id is not this table's key; it is the foreign key that the one-to-one ExtraLogic
        /// relation follows.
        /// </summary>
        [ForeignKey(typeof(TaskExtraLogicScheme))]
        public int Id { get; set; }
        /// <summary>
        /// Name is the primary key, so each sub-task name can occupy only one row.
        /// </summary>
        [PrimaryKey]
        public string Name { get; set; }
        [ForeignKey(typeof(NewTaskScheme))]
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Marked Ignore, so this value is never stored in the table and is lost on a round trip
        /// through the database.
        /// </summary>
        [Ignore]
        public object Domain { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public TaskExtraLogicScheme ExtraLogic { get; set; }

        [JsonIgnore]
        [ManyToOne]
        public NewTaskScheme NewTask { get; set; }
    };
}
