/*
 * Search filter built from vendor, sales-force vendor and people Guid lists, and from document
 * type ids applied under a DocumentTypeFilterMode. It also holds paging by page size and number, a
 * language code, an MSDS-vendor switch, which fields to search and include, a free-text query and
 * an optional classification id.
 */
using System;
using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.SL.Entities
{
    public class SearchCriteria
    {
        public List<Guid> VendorIds { get; set; }
        public List<Guid> SalesForceVendorIds { get; set; }

        public List<Guid> PeopleIds { get; set; }

        public DocumentTypeFilterMode DocumentTypeFilterMode { get; set; }

        public List<int> DocumentTypeIds { get; set; }

        public int PageSize { get; set; }
	    public int PageNumber { get; set; }


	    public string LanguageISO3 { get; set; }

	    public bool IsMsdsVendorsOnly { get; set; }

	    public SearchByFields SearchByFields { get; set; }

	    public SearchIncludeFields SearchIncludeFields { get; set; }

        public string SearchQuery { get; set; }
        public int? ClasssificationID { get; set; }
    }
}
