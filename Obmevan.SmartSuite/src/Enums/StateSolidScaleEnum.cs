/*
 * Lists mass scales for solids, from micrograms to tonnes, numbered 1 to 4 with Description texts.
 */
using System.ComponentModel;

namespace Obmevan.SmartSuite.Enums
{
    public enum StateSolidScaleEnum
    {
        [Description("Micrograms")]
        Micrograms = 1,

        [Description("Grams")]
        Grams = 2,

        [Description("Kilograms")]
        Kilograms = 3,


        [Description("Tonnes")]
        Tonnes = 4,
    }
}
