/*
 * Does the same multipart split as DownloadResultConverter and also holds the MajorMinor helper
 * that both converters use to turn a store version string into a parsable number. The info part is
 * deserialized into a local record and stamped with the compatibility value. Only then is it
 * assigned to the result, while the file part is handed over as the part's stream.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Documents;
using Obmevan.SmartSuite.SL.Utils;
using BELROREN.Common.Plugins;
using Newtonsoft.Json;
using Refit;

namespace Obmevan.SmartSuite.SL.Converters.Entities
{
    public class DownloadResultStreamConverter : DownloadContentConverter<DownloadResult>
    {
        public override async Task<DownloadResult> ConvertContent(HttpContent content, CancellationToken cancellationToken)
        {
            var downloadResult = new DownloadResult();
            var multipartContent = await content.ReadAsMultipartAsync(null, cancellationToken);

            foreach (var part in multipartContent.Parts)
            {
                if (part.Headers.ContentDisposition.Name.Contains("info"))
                {
                    var info =  JsonConvert.DeserializeObject<DownloadResultInfo>(await part.ReadAsStringAsync());

                    string latestVersion = await CrossLatestVersion.Current.GetLatestVersionNumber();
                    // A null store version becomes 0.0; a string such as "1.2.3" is read as its
                    // major and minor parts, 1.2.
                    double version = Convert.ToDouble(MajorMinor(latestVersion ?? "0.0"), CultureInfo.InvariantCulture);
                    // The version is formatted back with the invariant culture, so the helper gets
                    // a dot as the decimal separator whatever the device locale. Its result times
                    // 100 is stored as an int.
                    int appComputability = Convert.ToInt32(BELROREN.Common.Utils.VersionHelper.GetActualAppComputability(version.ToString(CultureInfo.InvariantCulture)) * 100);
                    info.AppComputability = appComputability;

                    downloadResult.Info = info;
                }
                else if (part.Headers.ContentDisposition.Name.Contains("file"))
                {
                    downloadResult.File = await part.ReadAsStreamAsync();
                }
            }

            return downloadResult;
        }

        /// <summary>
        /// Keeps the major and minor parts of a version such as "1.2.3", so it reads as a number.
        /// </summary>
        internal static string MajorMinor(string versionText)
        {
            var parts = versionText.Split('.');
            return parts.Length > 2 ? parts[0] + "." + parts[1] : versionText;
        }
    }
}
