/*
 * Describes one hazard or risk code; only Hazard feeds the rating, and a null Hazard counts as 0.
 */
namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class RiskAssessmentCodeModel
	{
		public int Id { get; set; }
		public string Text { get; set; }
		public string Code { get; set; }
		public int? Hazard { get; set; }
		public bool SGroup { get; set; }
		public string Type { get; set; }
	}
}
