/*
 * Request for documents of one type, chosen by a list of execution ids, in a given language. Its
 * flags pick the sections, QA mode, watermark, full MSDS data and empty related data.
 */
using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities.Bridge.Enum;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class GetDocumentsAsyncRequest
    {
        public DocumentType DocumentType { get; set; }
        public List<int> DocumentExecutionIds { get; set; }
        public string Language { get; set; }
        public bool Show16Sections { get; set; }
        public bool ShowOptionalSections { get; set; }
        public bool IsQA { get; set; }
        public bool AddWatermark { get; set; }
        public bool ShowAllMsdsData { get; set; }
        public bool ShowEmptyRelatedData { get; set; }

    }
}
