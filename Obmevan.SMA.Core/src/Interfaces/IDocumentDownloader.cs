/*
 * Contract for downloading a document by URL and name, saving raw bytes and cancelling; results
 * arrive through an event carrying a string and a flag, and its handlers can be cleared.
 */
using System;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IDocumentDownloader
    {
        bool IsCanceled { get; }
        Task<string> GetDocumentsPathAsync();
        event EventHandler<Tuple<string, bool>> DocumentDownloaded;
        void ClearDocumentDownloadEventInvocationList();
        Task<bool> DownloadDocument(string url, string name);
        Task SaveDocument(byte[] bytes);
        void CancelDownloadDocument();
    }
}
