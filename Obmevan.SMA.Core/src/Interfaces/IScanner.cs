/*
 * Contract for one scan returning text, plus a popup callback taking title, message and OK text.
 */
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IScanner
    {
        Task<ScanResult> Scan();
        void SetActionShowPopupWithTitleMessageOk(System.Action<string,string, string> callback, string title, string message, string okButton);
        bool IsWorking { get; }
    }
}
