/*
 * Extends ListRequest with an Id and a Name to narrow a search.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class GeneralSearchRequest : ListRequest
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
