/*
 * Grades solid dustiness in four steps, numbered 1 to 4, each with a Description text.
 */
using System.ComponentModel;

namespace Obmevan.SmartSuite.Enums 
{
    public enum StateSolidDustinessEnum
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        [Description("Nanos")]
        Nanos = 1,

        [Description("Powder")]
        Powder = 2,

        [Description("Crystal")]
        Crystal = 3,


        [Description("Solid")]
        Solid = 4
    }
}
