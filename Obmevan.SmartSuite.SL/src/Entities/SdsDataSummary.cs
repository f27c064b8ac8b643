/*
 * Names one group and holds its list of SdsBasicData entries.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.SL.Entities
{
    public class SdsDataSummary
    {
        public string Name { get; set; }
        public List<SdsBasicData> Data { get; set; }
    }
}
