/*
 * Ranks liquid volatility as low, medium or high, numbered 1 to 3.
 */
using System.ComponentModel;

namespace Obmevan.SmartSuite.Enums {
    public enum StateLiquidVolatilityEnum
    {
        [Description("low")]
        Low = 1,

        [Description("medium")]
        Medium = 2,

        [Description("high")]
        High = 3
    }
}
