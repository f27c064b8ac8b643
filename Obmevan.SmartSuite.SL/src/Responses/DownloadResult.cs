/*
 * Pairs a downloaded file stream with its parsed info record.
 */
using System.IO;
using Newtonsoft.Json;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class DownloadResult
    {
        public Stream File { get; set; }
        public DownloadResultInfo Info { get; set; }
    }
}
