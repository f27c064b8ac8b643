/*
 * Groups a list of SDS data summaries with two SdsSummary blocks, one general and one for optional
 * sections.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.SL.Entities.Sds
{
    public class SdsDocumentsSummary
    {
        public List<SdsDataSummary> Data { get; set; }

	    public SdsSummary General { get; set; }
	    public SdsSummary OptionalSections { get; set; }
    }
}
