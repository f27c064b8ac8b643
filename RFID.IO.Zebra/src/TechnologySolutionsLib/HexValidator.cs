/*
 * Checks that a string is non-empty hex made of whole 16-bit words of four characters each.
 */
using System.Linq;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class HexValidator
    {
        static readonly char[] hexCharacters = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f', 'A', 'B', 'C', 'D', 'E', 'F' };

        /// <summary>
        /// For example, '0A1f' passes, '0A1' fails on length, and '0A1G' fails on the 'G'; letter
        /// case does not matter.
        /// </summary>
        public static bool IsValidWordAlignedHex(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            // Must be a multiple of 4 characters
            if ((value.Length % 4) != 0) return false;

            // All characters are hex digits
            foreach (char c in value)
            {
                if (!hexCharacters.Contains(c)) { return false; }
            }

            return true;
        }
    }
}
