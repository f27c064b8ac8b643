/*
 * Downloads documents over HTTP, writes them under the SmartSuiteDocs folder of the app's storage
 * path and reports each saved file through DocumentDownloaded. Two modes share one completion
 * handler: DownloadDocument fetches a single file with a fresh WebClient, while
 * InitializeWebClients sets up a pool that DownloadAllDocumentsByUrl drives one URL at a time per
 * group. The extension comes from an fn parameter in the URL, else from the first bytes, else pdf;
 * gzip payloads are unpacked and renamed. Failed group downloads are collected for a retry, and
 * fields such as _documentBytes and _documentFilePath hold only the latest result.
 */
using Obmevan.SmartSuite.Core.Services;
using System;
using System.Net;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Android.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;

namespace Obmevan.SmartSuite.Android.Services
{
    public class DocumentDownloader : IDocumentDownloader
    {
        /// <summary>
        /// Client for single-file downloads; DownloadDocument replaces it on each call and
        /// CancelDownloadDocument cancels only this one.
        /// </summary>
        private WebClient _webClient = new WebClient();
        /// <summary>
        /// Carries the saved file path, the caller's file name and true, or false when a
        /// single-file download threw.
        /// </summary>
        public event EventHandler<Tuple<string, string,bool>> DocumentDownloaded;

        private object _locker = new object();
        private object _secondLocker = new object();

        private byte[] _documentBytes;
        private string _documentPath;
        private readonly string _documentFileName;
        private string _documentFilePath;

        private Uri _url;
        private string _externalUrl;
        private string _extensionInArchive;

        private readonly long _materialId;

        /// <summary>
        /// Pool indexed by group; the slot with the same index in _listOfHandlers holds the handler
        /// currently attached to that client.
        /// </summary>
        private List<WebClient> _listOfClients = new List<WebClient>();

        /// <summary>
        /// Item1 holds failed links and Item2 their file names at matching indexes; null until the
        /// first failure after InitializeWebClients.
        /// </summary>
        private Tuple<List<string>, List<string>> _urlToRedownload;
        private List<DownloadDataCompletedEventHandler> _listOfHandlers = new List<DownloadDataCompletedEventHandler>();
       

        private Tuple<List<string>, List<string>> UrlToRedownload
        {
            get
            {
                lock (_secondLocker)
                {
                    return _urlToRedownload;
                }
            }
            set
            {
                lock (_secondLocker)
                {
                    _urlToRedownload = value;
                }
            }
        }

        private List<DownloadDataCompletedEventHandler> ListOfHandlers
        {
            get
            {
                lock(_locker)
                {
                    return _listOfHandlers;
                }
            }
            set
            {
                lock(_locker)
                {
                    _listOfHandlers = value;
                }
            }
        }

        /// <summary>
        /// Set by the completion handler when a download reports cancellation.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Cancels the old pool before replacing it. Each new client gets a null handler slot so
        /// SetClientEventHandler can index by group; group indexes passed later must be below
        /// numberOfClients.
        /// </summary>
        public void InitializeWebClients(int numberOfClients)
        {
            StopDownloadingDocumentInAllClients();
            _listOfClients.Clear();
            ListOfHandlers.Clear();
            UrlToRedownload = null;
            for (int i = 0; i < numberOfClients; i++)
            {
                _listOfClients.Add(new WebClient());
                ListOfHandlers.Add(null);
            }
        }

        /// <summary>
        /// Item1 holds URLs and Item2 file names at the same indexes. Downloads in one group run
        /// one after another; blank URLs are skipped and an exception is logged so the loop moves
        /// on. Results reach callers only through DocumentDownloaded and the redownload list.
        /// </summary>
        public async Task DownloadAllDocumentsByUrl(Tuple<string[], string[]> documentsData, int indexOfGroup = 0)
        {
            for (int i = 0; i < documentsData.Item1.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(documentsData.Item1[i]))
                {
                    continue;
                }
                // Swapping the handler before each download lets the completion callback see the
                // file name and link of this URL.
                SetClientEventHandler(indexOfGroup, documentsData.Item2[i], documentsData.Item1[i]);
                try
                {
                    await _listOfClients[indexOfGroup].DownloadDataTaskAsync(new Uri(documentsData.Item1[i]));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        public async Task RemoveDocumentsFromLocalStorage(List<string> listOfDocksNames)
        {
            var path = await StorageHelper.GetStoragePathAsync() + "/SmartSuiteDocs/";
            for (var i = 0; i < listOfDocksNames.Count; i++)
            {
                var filePath = path + listOfDocksNames[i];
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
            }
        }
        
        private void SetClientEventHandler(int indexOfGroup, string fileName, string externalLink)
        {
            // Detaches the previous handler first so one completion does not fire for several
            // files; removing the initial null slot has no effect.
            _listOfClients[indexOfGroup].DownloadDataCompleted -= ListOfHandlers[indexOfGroup];
            ListOfHandlers[indexOfGroup] = (s, e) => OnDocumentDownloadCompleted(s, e, fileName, externalLink);
            _listOfClients[indexOfGroup].DownloadDataCompleted += ListOfHandlers[indexOfGroup];
        }

        public void ClearDocumentDownloadEventInvocationList(int clientIndex = 0)
        {
            // Removes every listener from DocumentDownloaded; with none attached there is nothing
            // to do.
            if (DocumentDownloaded == null) return;
            if (DocumentDownloaded.GetInvocationList().Length == 0) return;
                foreach (var wd in DocumentDownloaded.GetInvocationList())
                {
                    DocumentDownloaded -= (EventHandler<Tuple<string, string, bool>>)wd;
                }
        }

        public async Task<Tuple<bool, string>> DownloadDocument(string url, string fileName, int indexOfGroup = 0)
        {
            // Each call builds a fresh client; the handler stores the Task of the completion work
            // so the method can wait for the file write before answering.
            _webClient = new WebClient();
            Task completion = null;
            _webClient.DownloadDataCompleted += (s, e) => completion = OnDocumentDownloadCompleted(s, e, fileName, url);

            try
            {
                await _webClient.DownloadDataTaskAsync(new Uri(url));
                if (completion != null) await completion;
                // Success means the completion handler stored a non-empty byte array; the path is
                // whatever the handler last put in _documentFilePath.
                return new Tuple<bool, string>(_documentBytes?.Length > 0, _documentFilePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return new Tuple<bool, string>(false, string.Empty);
            }   
        }

        /// <summary>
        /// Saves caller-supplied bytes with the single-file naming rules, waits 300 ms, then raises
        /// DocumentDownloaded with success true.
        /// </summary>
        public async Task SaveDocument(byte[] bytes)
        {
            _documentBytes = bytes;
            await CreateDocumentPath(_documentBytes);
            System.IO.File.WriteAllBytes(_documentFilePath, _documentBytes);
            await Task.Delay(300);
            DocumentDownloaded?.Invoke(this, new Tuple<string, string,bool>(_documentFilePath, _documentFileName, true));
        }

        /// <summary>
        /// Fills _documentPath and _documentFilePath: extension from the URL fn parameter, then
        /// from the content, then pdf; the name falls back to theDocument when _documentFileName is
        /// blank.
        /// </summary>
        private async Task CreateDocumentPath(byte[] bytes)
        {
            _documentPath = await StorageHelper.GetStoragePathAsync() + "/SmartSuiteDocs";
            var fileExtention = CheckFileExtensionByUrl(_externalUrl);
            if (string.IsNullOrEmpty(fileExtention))
            {
                fileExtention = CheckFileExtention(bytes);
            }

            if (string.IsNullOrEmpty(fileExtention))
            {
                fileExtention = "pdf";
            }
            var fileName = string.IsNullOrWhiteSpace(_documentFileName) ? "theDocument" : _documentFileName;
            _documentFilePath = System.IO.Path.Combine(_documentPath, fileName + "." + fileExtention);
            CheckIsDirectoryAndFileExists(_documentPath, _documentFilePath);
        }

        /// <summary>
        /// Same extension rules as CreateDocumentPath, but for an explicit file name and link,
        /// returning the path instead of storing it.
        /// </summary>
        private async Task<string> ReturnFilePath(byte[] bytes, string fileName, string externalUrl)
        {
            var documentPath = await StorageHelper.GetStoragePathAsync() + "/SmartSuiteDocs";
            var fileExtention = CheckFileExtensionByUrl(externalUrl);
            if (string.IsNullOrEmpty(fileExtention))
            {
                fileExtention = CheckFileExtention(bytes);
            }

            if (string.IsNullOrEmpty(fileExtention))
            {
                fileExtention = "pdf";
            }

            var documentFilePath = System.IO.Path.Combine(documentPath, fileName + "." + fileExtention);
            CheckIsDirectoryAndFileExists(documentPath, documentFilePath);
            return documentFilePath;
        }

        private void CheckIsDirectoryAndFileExists(string documentPath, string documentFilePath)
        {
            // A newly created folder cannot contain the file, so the method returns; otherwise an
            // old file of the same name is deleted so the write starts clean.
            if (!System.IO.Directory.Exists(documentPath))
            {
                System.IO.Directory.CreateDirectory(documentPath);
                return;
            }

            if (System.IO.File.Exists(documentFilePath))
            {
                System.IO.File.Delete(documentFilePath);
            }
        }

        private async Task OnDocumentDownloadCompleted(object sender, DownloadDataCompletedEventArgs e, string fileName, string externalLink)
        {
            // A blank file name selects single-file mode; otherwise the download belongs to a
            // group and failures are queued for retry.
            var soloFileMode = string.IsNullOrWhiteSpace(fileName);
            try
            {
                if (e.Cancelled)
                {
                    IsCanceled = true;
                    return;
                }

                _documentBytes = e.Result;
                var documentBytes = e.Result;

                // Empty data in group mode is queued for retry; in single-file mode the code goes
                // on and writes an empty file.
                if (documentBytes == null ||
                    documentBytes.Length == 0)
                {
                    if (!soloFileMode)
                    {
                        FillListToRedownload(externalLink, fileName);
                        return;
                    }
                }
                var filePath = "";
                if (!soloFileMode)
                {
                    filePath = await ReturnFilePath(documentBytes, fileName, externalLink);
                    _documentFilePath = filePath;
                }
                else
                {
                    await CreateDocumentPath(_documentBytes);
                    filePath = _documentFilePath;
                }

                System.IO.File.WriteAllBytes(filePath, documentBytes ?? new byte[0]);
                var results = new Tuple<string, string,bool>(filePath, fileName, true);
                // A .gz path is unpacked beside the archive, then given the extension remembered
                // from the URL or one detected from the unpacked bytes, with pdf for fewer than
                // four bytes. For example a.pdf.gz unpacks to a.pdf and is reported under that
                // name.
                if (filePath.Contains(".gz"))
                {
                    var extr = Decompress(new FileInfo(filePath));
                    string ext;
                    if (string.IsNullOrEmpty(_extensionInArchive))
                    {
                        var tempBytes = System.IO.File.ReadAllBytes(extr);
                        ext = CheckFileExtention(tempBytes) ?? "pdf";
                    }
                    else
                    {
                        ext = _extensionInArchive;
                    }
                    var newFileName = Path.ChangeExtension(extr, ext);

                    // File.Move does not overwrite, so any file already at the target name is
                    // removed first.
                    if (System.IO.File.Exists(newFileName))
                    {
                        System.IO.File.Delete(newFileName);
                    }

                    System.IO.File.Move(extr, newFileName);
                    DocumentDownloaded?.Invoke(this, new Tuple<string,string, bool>(newFileName, fileName,true));
                    return;
                }
                if (System.IO.File.Exists(filePath))
                {
                    DocumentDownloaded?.Invoke(this, results);
                }
            }
            catch (Exception exception)
            {
                // Group failures are queued and logged; a single-file failure is reported with
                // success false and the last stored path.
                if (!soloFileMode)
                {
                    FillListToRedownload(externalLink, fileName);
                    Console.WriteLine($"Exception during data downloading — {exception}");
                    return;
                }
                var res = new Tuple<string, string, bool>(_documentFilePath, "", false);
                DocumentDownloaded?.Invoke(this, res);
            }
        }

        /// <summary>
        /// BitConverter.ToString renders bytes as hyphen-separated hex pairs, so the first 11
        /// characters cover exactly four bytes. 1F-8B anywhere in them gives gz, as in 1F-8B-08-00;
        /// the listed patterns give pdf, txt or html, and anything else defaults to html. Fewer
        /// than four bytes give null.
        /// </summary>
        private string CheckFileExtention(byte[] documentBytes)
        {
            if (documentBytes == null || documentBytes.Length < 4)
            {
                return null;
            }
            var temp = BitConverter.ToString(documentBytes).Substring(0, 11);
            string result = null;
            if (temp.Contains("1F-8B"))
            {
                result = "gz";
            }
            else
            {
                switch (temp)
                {
                    case "25-50-44-46":
                        result = "pdf";
                        break;
                    case "0D-0A-20-20":
                        result = "txt";
                        break;
                    case "0D-0A-3C-68":
                    case "3C-3F-78-6D":
                        result = "html";
                        break;
                    default:
                        result = "html";
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the value between &amp;fn= and the next &amp;, split on dots. For
        /// &amp;fn=report.pdf.gz&amp;v=1 the parts are report, pdf, gz: it returns gz and remembers
        /// pdf in _extensionInArchive. For &amp;fn=report.docx&amp;v=1 it returns and remembers
        /// docx. Without &amp;fn= or a following &amp; it returns null.
        /// </summary>
        private string CheckFileExtensionByUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            int firstIndex = url.IndexOf(@"&fn=", StringComparison.Ordinal);
            if (firstIndex < 0)
            {
                return null;
            }
            firstIndex += 4;

            int nextIndex = url.IndexOf(@"&", firstIndex, StringComparison.Ordinal);
            if (nextIndex < 0)
            {
                return null;
            }
            var fileName = url.Substring(firstIndex, nextIndex - firstIndex).Split('.');
            if (fileName.Length == 0)
            {
                return null;
            }

            if (fileName.Last() != "gz")
            {
                _extensionInArchive = fileName.Last();
                return fileName.Last();
            }

            if (fileName.Length > 2)
            {
                _extensionInArchive = fileName[fileName.Length - 2];
            }

            return fileName.Last();
        }

        /// <summary>
        /// Writes the gzip content to the same path minus its last extension, for example
        /// /docs/a.pdf.gz to /docs/a.pdf, and returns that path; File.Create replaces any file
        /// already there.
        /// </summary>
        public static String Decompress(FileInfo fileToDecompress)
        {
            using (FileStream originalFileStream = fileToDecompress.OpenRead())
            {
                string workingDirectory = fileToDecompress.FullName;
                string currentFileName = workingDirectory.Remove(workingDirectory.Length - fileToDecompress.Extension.Length);

                using (FileStream decompressedFileStream = File.Create(currentFileName))
                {
                    using (GZipStream decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                    {
                        decompressionStream.CopyTo(decompressedFileStream);
                        return currentFileName;
                    }
                }
            }
        }

        
        public void CancelDownloadDocument()
        {
            _webClient.CancelAsync();
        }

        /// <summary>
        /// A client with a download in progress then completes with Cancelled set, which the
        /// handler records in IsCanceled.
        /// </summary>
        public void StopDownloadingDocumentInAllClients()
        {
            for (int i = 0; i < _listOfClients.Count; i++)
            {
                _listOfClients[i].CancelAsync();
            }
        }

        public async Task<string> GetDocumentsPathAsync()
        {
            return await StorageHelper.GetStoragePathAsync() + "/SmartSuiteDocs";
        }

        /// <summary>
        /// Returns the failed links and names gathered since the last InitializeWebClients, or null
        /// when none failed.
        /// </summary>
        public Tuple<List<string>, List<string>> ListToRedownload()
        {
            return UrlToRedownload;
        }

        /// <summary>
        /// Creates both lists on first use, then appends link and name at the same index.
        /// </summary>
        private void FillListToRedownload(string externalLink, string fileName)
        {
            if (_urlToRedownload == null)
            {
                UrlToRedownload = new Tuple<List<string>, List<string>>(new List<string>(), new List<string>());
            }
            UrlToRedownload.Item1.Add(externalLink);
            UrlToRedownload.Item2.Add(fileName);
        }
    }
}
