/*
 * Holds the text a scan produced, as a settable string.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public class ScanResult
    {
        public string Text { get; set; }
    }
}
