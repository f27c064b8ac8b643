using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.SL.Responses
{
    /// <summary>
    /// This class is object of response to FolderService requests 
    /// It has some additional info
    /// </summary>
    public class FolderServiceResponse
    {
        /// <summary>
        /// If response is success then this field contain list of items here
        /// </summary>
        public List<BaseItem> Items { get; set; }

        /// <summary>
        /// Limit result
        /// </summary>
        public int MaximumFetchLimit { get; set; }

        /// <summary>
        /// Using pattern for query
        /// </summary>
        public string MaterialPattern { get; set; }
    }
}
