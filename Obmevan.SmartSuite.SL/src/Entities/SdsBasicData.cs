/*
 * Basic facts for one SDS entry; its issue, revision and approval dates are kept as strings, not
 * as parsed dates.
 */
using System;

namespace Obmevan.SmartSuite.SL.Entities
{
    public class SdsBasicData
    {
	    public string MaterialName { get; set; }
	    public string DateIssued { get; set; }
	    public string DateRevised { get; set; }
	    public string DateApproved { get; set; }
	    public string Version { get; set; }
	    public bool IsApproved { get; set; }
	}
}
