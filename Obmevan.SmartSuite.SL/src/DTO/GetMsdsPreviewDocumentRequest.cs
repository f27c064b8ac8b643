/*
 * Preview request for one document type. Its script inputs are keyed by an int id, each a map of
 * named values, and it adds a user key, a language and flags for sections, QA, watermark and MSDS
 * comments.
 */
using Obmevan.SmartSuite.Core.Entities.Bridge.Enum;
using System.Collections.Generic;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class GetMsdsPreviewDocumentRequest
    {
        public DocumentType DocumentType { get; set; }
        public Dictionary<int, Dictionary<string, object>> ScriptInputs{ get; set; }
        public int UserKeyId { get; set; }
        public string Language { get; set; }
        public bool Show16Sections{ get; set; }
        public bool ShowOptionalSections{ get; set; }
        public bool IsQA{ get; set; }
        public bool AddWatermark{ get; set; }
        public bool ShowMsdsComments{ get; set; }
    }
}
