using Newtonsoft.Json;

namespace Obmevan.SmartSuite.SL.Responses
{
    /// <summary>
    /// This is json info of file that send by stream response and need to be parsed with json converter
    /// </summary>
    public class DownloadResultInfo
    {
        public int SdsExecutionStatus { get; set; }
        public string ErrorMessage { get; set; }

        public string DownloadFileName { get; set; }
        public int GeneratedTime { get; set; }
        public string DataOmissionUniqueCode { get; set; }

        public string TemplateName { get; set; }

        /// <summary>
        /// Not part of the server JSON; the download converters fill it with the scaled
        /// compatibility value.
        /// </summary>
        public int AppComputability { get; set; }
    }
}
