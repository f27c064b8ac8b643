using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.Core.Services
{
    /// <summary>
    /// Downloads documents into the device's document folder; DocumentDownloaded gives url, file
    /// name and success.
    /// </summary>
    public interface IDocumentDownloader
    {
        event EventHandler<Tuple<string, string, bool>> DocumentDownloaded;
        void InitializeWebClients(int numberOfClients);
        Task DownloadAllDocumentsByUrl(Tuple<string[], string[]> documentsData, int indexOfGroup = 0);
        Task RemoveDocumentsFromLocalStorage(List<string> listOfDocksNames);
        void ClearDocumentDownloadEventInvocationList(int clientIndex = 0);
        Task<string> GetDocumentsPathAsync();
        Tuple<List<string>, List<string>> ListToRedownload();
    }

    /// <summary>
    /// Device permissions for geo tags.
    /// </summary>
    public interface IDeviceInfoService
    {
        Task<bool> IsGeoTagPermissionsProvided();
        void SetErrorMessageMethod(Action alertMethod, Func<Task<bool>> askMethod);
    }

    /// <summary>
    /// Mails the app log or a synchronization log.
    /// </summary>
    public interface ISendLogService
    {
        Task<bool> Send(string email);
        Task<bool> SendSynchronizationLog(string email, string logName);
    }

    /// <summary>
    /// Writes and deletes synchronization log files.
    /// </summary>
    public interface IFilesStorageService
    {
        Task<bool> SaveSynchronizationLogFile(string text, string fileName, bool isAppend);
        Task<bool> DeleteSynchronizationLogFile(string fileName);
    }

    /// <summary>
    /// Shares a local file with other apps.
    /// </summary>
    public interface IDocumentSharingService
    {
        Task Share(string localFilePath, string title = "");
    }

    /// <summary>
    /// Barcode scanner.
    /// </summary>
    public interface IScanner
    {
        bool IsWorking { get; }
        Task<ScanResult> Scan();
    }

    /// <summary>
    /// Scanned text; empty when nothing was read.
    /// </summary>
    public class ScanResult
    {
        public string Text { get; set; }
    }
}
