using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    /// <summary>
    /// The risk and hazard code lists, one CodesInfo per code type.
    /// </summary>
    public class RiskAssessmentCodes : List<CodesInfo>
    {
        public List<CodesInfo> Codes => this;
    }

    /// <summary>
    /// Codes of one type ("Risk" or "Hazard").
    /// </summary>
    public class CodesInfo
    {
        public string CodeType { get; set; }

        public List<CodeModel> CodeData { get; set; }
    }

    /// <summary>
    /// One risk or hazard code with its severity.
    /// </summary>
    public class CodeModel
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public string Code { get; set; }

        public int? Hazard { get; set; }

        public bool SGroup { get; set; }
    }
}
