using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.SL.DTO
{
    /// <summary>
    ///This is DTO to send deletion requests
    /// </summary> 
    public class UserMaterialEntryDTO 
    {
        /// <summary>
        /// Identifiers of the user material entries to delete.
        /// </summary>
        public List<string> UserMaterialEntryUSIs { get; set; }
    }
}
