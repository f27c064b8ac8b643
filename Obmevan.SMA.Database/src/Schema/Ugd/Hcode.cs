/*
 * Stores a code with its category names and optional GhsEntityId in HcodeTable, and builds a
 * display name when it is read.
 */
using Obmevan.SMA.Entities.Source.Items.UgdModels;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Ugd
{
    [Table("HcodeTable")]
    public class Hcode
    {
        [PrimaryKey, AutoIncrement]
        [Column("Id")]
        public long Id { get; set; }
        public long CodeId { get; set; }
        public string Code { get; set; }
        public string CategoryName { get; set; }
        public string CategoryShortName { get; set; }
        public long? GhsEntityId { get; set; }

        /// <summary>
        /// Ignore keeps FullCodeName out of the table, so it is rebuilt from Code and
        /// CategoryShortName on each read.
        /// </summary>
        [Ignore]
        public string FullCodeName
        {
            get
            {
                // For example, Code "X1" with CategoryShortName "Cat 2" gives "X1 (Cat 2)". A null
                // or empty short name returns Code alone, while a whitespace-only name still adds
                // the brackets.
                if (!string.IsNullOrEmpty(CategoryShortName))
                {
                    return $"{Code} ({CategoryShortName})";
                }
                return Code;
            }
        }
    }
}
