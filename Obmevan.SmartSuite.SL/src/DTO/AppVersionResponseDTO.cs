/*
 * Version check outcome: app-current and app-supported flags, operating-system support, the HTTP
 * status code and the server's general string response.
 */
using System.Net;
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class AppVersionResponseDTO
    {
        public bool IsUpdated { get; set; }
        public bool IsSupported { get; set; }
        public bool IsOperatingSystemSupported { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public GeneralResponseDTO<string> Response { get; set; }
    }
}
