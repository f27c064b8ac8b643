/*
 * Splits a multipart HTTP body into a DownloadResult. The JSON part becomes its info record,
 * stamped with a compatibility number worked out from the latest store version, and the binary
 * part becomes its file stream. Parts are visited in the order received, a part matching neither
 * name is skipped, and a missing part leaves that property unset.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.Documents;
using BELROREN.Common.Plugins;
using Newtonsoft.Json;
using Refit;

namespace Obmevan.SmartSuite.SL.Converters.Entities
{
    public class DownloadResultConverter : DownloadContentConverter<DownloadResult>
    {
        public override async Task<DownloadResult> ConvertContent(HttpContent content, CancellationToken cancellationToken)
        {
            var downloadResult = new DownloadResult();
            var multipartContent = await content.ReadAsMultipartAsync(null, cancellationToken);

            foreach (var part in multipartContent.Parts)
            {
                // Contains is a substring test, so a quoted name such as "info" also matches. The
                // info test runs first, so a name holding both words is read as info.
                if (part.Headers.ContentDisposition.Name.Contains("info"))
                {
                    string stringData = await part.ReadAsStringAsync();
                    downloadResult.Info = JsonConvert.DeserializeObject<DownloadResultInfo>(stringData);

                    string latestVersion = await CrossLatestVersion.Current.GetLatestVersionNumber();
                    double version = Convert.ToDouble(DownloadResultStreamConverter.MajorMinor(latestVersion ?? "0.0"), CultureInfo.InvariantCulture);
                    // Example: a store version of 2.5.1 is cut to 2.5 and passed on as the text
                    // 2.5. The helper's result is multiplied by 100 and stored as an int.
                    int appComputability = Convert.ToInt32(BELROREN.Common.Utils.VersionHelper.GetActualAppComputability(version.ToString(CultureInfo.InvariantCulture)) * 100);
                    downloadResult.Info.AppComputability = appComputability;
                }
                else if (part.Headers.ContentDisposition.Name.Contains("file"))
                {
                    downloadResult.File = await part.ReadAsStreamAsync();
                }
            }

            return downloadResult;
        }
    }
}
