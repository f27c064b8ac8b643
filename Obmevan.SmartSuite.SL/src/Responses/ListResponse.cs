using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.SL.DTO;

namespace Obmevan.SmartSuite.SL.Responses
{
    /// <summary>
    /// Base class of base response of flat collection of entities
    /// </summary>
    /// <typeparam name="TEntityBase"></typeparam>
    public class ListResponse<TEntityBase> : GeneralResponseDTO<TEntityBase>
    {
        /// <summary>
        /// Total availability of items that can be obtained by SQL COUNT aggregate scalar funcitons
        /// </summary>
        public int TotalItems { get; set; }
    }
}
