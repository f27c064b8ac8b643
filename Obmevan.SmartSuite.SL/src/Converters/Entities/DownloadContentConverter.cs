/*
 * Reads an HTTP body as a string and deserializes it with Json.NET into T. ConvertContentAsync
 * awaits the virtual ConvertContent, so a subclass that overrides it changes only the parsing,
 * while the final cast to the requested type through Convert.ChangeType stays the same.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Refit;

namespace Obmevan.SmartSuite.SL.Converters.Entities
{
    public class DownloadContentConverter<T> : IContentConverter where T: new()
    {
        public async Task<TResult> ConvertContentAsync<TResult>(HttpContent content, CancellationToken cancellationToken)
        {
            return (TResult)Convert.ChangeType(await ConvertContent(content, cancellationToken), typeof(TResult));
        }

        public virtual async Task<T> ConvertContent(HttpContent content, CancellationToken cancellationToken)
        {
            string json = await content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
