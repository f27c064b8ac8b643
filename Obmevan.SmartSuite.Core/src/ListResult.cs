using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// One page of rows with the total count the server holds.
    /// </summary>
    public class ListResult<T>
    {
        public List<T> Rows { get; set; }

        public int TotalCount { get; set; }
    }
}
