using Obmevan.RiskAssessmentLogic.Enums;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Risk control of a level (Control table); Type 0 marks a predefined control.
    /// </summary>
    public class Control
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int Level { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Read from Type the same way RiskAssessmentInitData.Convert reads it; not stored.
        /// </summary>
        public ControlType ControlType => Type == 0 ? ControlType.Predefined : ControlType.UserDefined;
    }
}
