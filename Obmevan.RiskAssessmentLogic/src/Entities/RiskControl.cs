/*
 * A saved control. Id is matched against an assessment's Controls, and Level sets its control
 * level and can lower its risk rating.
 */
using Obmevan.RiskAssessmentLogic.Enums;

namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class RiskControl
	{
		public int Level { get; set; }
		public ControlType Type { get; set; }
		public string Name { get; set; }
		public int Id { get; set; }
	}
}
