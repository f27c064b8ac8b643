// Stands for SQLiteNetExtensions' read and write extensions: rows with their related rows, over
// sqlite-net's table mappings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// Rows matching the filter (all when null), each with its related rows.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var elements = filter == null ? conn.Table<T>().ToList() : conn.Table<T>().Where(filter).ToList();
            foreach (var element in elements)
                conn.GetChildren(element, recursive);
            return elements;
        }

        /// <summary>
        /// Fills every relationship property of the element; recursive goes on into cascading ones.
        /// </summary>
        public static void GetChildren<T>(this SQLiteConnection conn, T element, bool recursive = false)
        {
            var type = element.GetType();
            foreach (var (property, relationship) in Relations.Of(type))
            {
                var childType = Relations.ItemType(property);
                var childMap = conn.GetMapping(childType);
                // The key is found by type alone, as the first property of the owner whose
                // ForeignKey names the child type; the library first uses a key property named on
                // the relationship attribute, which these attributes cannot carry.
                var ownKey = relationship is OneToManyAttribute ? null : Relations.ForeignKey(type, childType);
                object value;
                if (ownKey != null)
                {
                    value = conn.Find(ownKey.GetValue(element), childMap);
                }
                else
                {
                    var rows = conn.Query(childMap, $"select * from \"{childMap.TableName}\" where \"{childMap.FindColumnWithPropertyName(Relations.ForeignKey(childType, type).Name).Name}\" = ?",
                        conn.GetMapping(type).PK.GetValue(element));
                    if (relationship is OneToManyAttribute)
                    {
                        var list = (IList)Activator.CreateInstance(property.PropertyType);
                        rows.ForEach(x => list.Add(x));
                        value = list;
                    }
                    else
                    {
                        value = rows.FirstOrDefault();
                    }
                }
                property.SetValue(element, value);
                // Only All cascades here; the library's CascadeOperation also has separate read,
                // insert and delete flags, and it follows a relationship recursively when that
                // relationship's read flag is set.
                if (recursive && relationship.CascadeOperations == CascadeOperation.All)
                {
                    foreach (var child in Relations.Items(value))
                        conn.GetChildren(child, true);
                }
            }
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// Inserts or replaces each element and the rows of its cascading relationships, setting the
        /// keys that join them; recursive goes on into the children's own relationships.
        /// </summary>
        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            foreach (var element in Relations.Items(elements))
                Insert(conn, element, true, recursive);
        }

        private static void Insert(SQLiteConnection conn, object element, bool withChildren, bool recursive)
        {
            var type = element.GetType();
            var map = conn.GetMapping(type);
            var children = new List<(object, PropertyInfo)>();
            foreach (var (property, relationship) in Relations.Of(type))
            {
                var value = property.GetValue(element);
                if (value == null)
                    continue;
                var childType = Relations.ItemType(property);
                var ownKey = relationship is OneToManyAttribute ? null : Relations.ForeignKey(type, childType);
                if (ownKey != null)
                    Relations.SetKey(ownKey, element, conn.GetMapping(childType).PK.GetValue(value));
                if (withChildren && relationship.CascadeOperations == CascadeOperation.All)
                    children.Add((value, ownKey == null ? Relations.ForeignKey(childType, type) : null));
            }

            // A zero auto-increment key is left for SQLite to assign.
            if (map.PK != null && map.PK.IsAutoInc && Equals(map.PK.GetValue(element), 0))
                conn.Insert(element);
            else
                conn.InsertOrReplace(element);

            foreach (var (value, foreignKey) in children)
            {
                foreach (var child in Relations.Items(value))
                {
                    if (foreignKey != null)
                        Relations.SetKey(foreignKey, child, map.PK.GetValue(element));
                    Insert(conn, child, recursive, recursive);
                }
            }
        }
    }

    internal static class Relations
    {
        public static IEnumerable<(PropertyInfo, RelationshipAttribute)> Of(Type type) =>
            type.GetProperties().Select(p => (p, p.GetCustomAttribute<RelationshipAttribute>())).Where(x => x.Item2 != null);

        public static Type ItemType(PropertyInfo property) =>
            property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;

        /// <summary>
        /// The property of owner that keys a row of target.
        /// </summary>
        public static PropertyInfo ForeignKey(Type owner, Type target) =>
            owner.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == target);

        public static IEnumerable<object> Items(object value) =>
            value == null ? Enumerable.Empty<object>() : value is IEnumerable list ? list.Cast<object>() : new[] { value };

        public static void SetKey(PropertyInfo property, object element, object key) =>
            property.SetValue(element, key == null ? null : Convert.ChangeType(key, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
    }
}
