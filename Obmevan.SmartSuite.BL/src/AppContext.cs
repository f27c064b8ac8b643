/*
 * Process-wide Mode value, read when ChemicalManager builds document links.
 */
using Obmevan.SmartSuite.Core.Enums;

namespace Obmevan.SmartSuite.BL
{
    public static class AppContext
    {
        public static Mode Mode { get; set; }
    }
}
