/*
 * Ties an SDS execution id to its list of data summaries.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.SL.Entities
{
    public class SdsSummary
    {
        public int SdsExecutionId { get; set; }
        public List<SdsDataSummary> Data { get; set; }
    }
}
