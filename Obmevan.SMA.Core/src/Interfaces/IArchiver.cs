/*
 * Contract pairing storing text under a filename with reading that text back by the same filename.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface IArchiver
    {
        void ArchiveText(string filename, string text);
        string UnarchiveText(string filename);
    }
}
