/*
 * Maps a task category row keyed by Id, whose SubTask rows are read, inserted and deleted along
 * with it through a cascading one-to-many relation.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.Database.Schema.Tasks
{
    [Table("NewTask")]
    public class NewTaskScheme
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<SubTaskScheme> Tasks { get; set; }
    }
}
