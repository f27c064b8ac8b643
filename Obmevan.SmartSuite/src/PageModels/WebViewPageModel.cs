using System;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Shows a document: a stored one (OpenDocumentRequest), one downloaded and stored under a key
    /// (key, url, callback), a web page (url) or a report (its bytes).
    /// </summary>
    public class WebViewPageModel : BasePageModel
    {
        private readonly ILocalStorage _localStorage;
        private readonly IDocumentDownloader _documentDownloader = DependencyService.Get<IDocumentDownloader>();
        private WebViewSource _source;
        private string _documentPath;

        public WebViewPageModel(ILocalStorage localStorage)
        {
            _localStorage = localStorage;
        }

        public WebViewSource Source
        {
            get => _source;
            set { _source = value; RaisePropertyChanged(nameof(Source)); }
        }

        /// <summary>
        /// The local file shown, or the address of a web page.
        /// </summary>
        public string DocumentPath
        {
            get => _documentPath;
            set { _documentPath = value; RaisePropertyChanged(nameof(DocumentPath)); }
        }

        public override async void Init(object initData)
        {
            switch (initData)
            {
                case OpenDocumentRequest request:
                    Show(Path.Combine(await _documentDownloader.GetDocumentsPathAsync(), request.FileName));
                    break;
                case Tuple<string, string, Action> download:
                    await DownloadAsync(download.Item1, download.Item2, download.Item3);
                    break;
                case string url:
                    Show(url);
                    break;
                case byte[] report:
                    var path = Path.Combine(await _documentDownloader.GetDocumentsPathAsync(), "RiskAssessmentReport.pdf");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, report);
                    Show(path);
                    break;
            }
        }

        /// <summary>
        /// The downloaded file's name is stored under the key for the UI language, so the document
        /// opens from storage next time; the callback then refreshes the opener's marks.
        /// </summary>
        private async Task DownloadAsync(string key, string url, Action downloaded)
        {
            ShowLoading(SmartSuiteRes.DocumentsDownloading);
            EventHandler<Tuple<string, string, bool>> handler = null;
            handler = async (sender, e) =>
            {
                if (e.Item2 != key)
                    return;

                _documentDownloader.DocumentDownloaded -= handler;
                if (e.Item3)
                {
                    await _localStorage.SaveDocumentNameAsync(key, Path.GetFileName(e.Item1), ApplicationSettings.UserUILanguageId);
                    Show(e.Item1);
                    downloaded?.Invoke();
                }

                HideLoading();
            };
            _documentDownloader.DocumentDownloaded += handler;
            _documentDownloader.InitializeWebClients(1);
            await _documentDownloader.DownloadAllDocumentsByUrl(new Tuple<string[], string[]>(new[] { url }, new[] { key }));
        }

        private void Show(string path)
        {
            DocumentPath = path;
            Source = new UrlWebViewSource { Url = Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri.AbsoluteUri : path };
        }
    }
}
