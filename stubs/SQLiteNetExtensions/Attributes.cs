// Stands for SQLiteNetExtensions' relationship attributes: they mark the properties that hold related
// rows (sqlite-net leaves them out of the table) and the columns that key them.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// All: the related rows are written with their owner and read with it when reading recursively.
    /// </summary>
    public enum CascadeOperation
    {
        None,
        All
    }

    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// A list of rows whose foreign key holds this row's primary key.
    /// </summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// The row that this row's foreign key names.
    /// </summary>
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// One row, keyed by a foreign key on either side.
    /// </summary>
    public class OneToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// The column holds the primary key of a row of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}
