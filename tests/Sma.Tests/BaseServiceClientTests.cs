/*
 * Checks how BaseServiceClient handles HTTP answers, using a one-shot loopback HttpListener
 * instead of the real server. Serve finds a free port and writes it into the settings under the
 * service URL key. It then answers exactly one request with the given status and JSON body, and
 * reports the path that was asked for. Each test calls Serve before it creates the client, and the
 * constructor's Headless.Init gives every test a fresh temp folder.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Enums;
using Plugin.Settings;
using Xunit;

namespace Sma.Tests
{
    public class BaseServiceClientTests
    {
        /// <summary>
        /// Answers one request on a free loopback port, which the settings then name as the service.
        /// </summary>
        static (HttpListener, Task<string>) Serve(int status, string json)
        {
            // Binding to port 0 lets the OS pick a free port, and stopping the probe right away
            // frees that port for HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            // The client finds its service through this settings key, so its requests reach this
            // listener.
            CrossSettings.Current.AddOrUpdateValue(BaseServiceClient.ServiceUrlKey, url);
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            return (listener, Task.Run(async () =>
            {
                // Only one context is awaited, so the listener answers a single request.
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                var body = Encoding.UTF8.GetBytes(json);
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
                // Returning the request path lets a test check which route the client called.
                return context.Request.Url.AbsolutePath;
            }));
        }

        public BaseServiceClientTests() => Headless.Init();

        [Fact]
        public async Task GetFolders_ReadsNodesFromTheServiceNamedInSettings()
        {
            var (listener, path) = Serve(200, "[{\"Id\":2,\"ParentId\":1,\"Title\":\"Shelf\",\"Permission\":3}]");

            var response = await new BaseServiceClient().GetFoldersAsync();

            listener.Stop();
            Assert.Equal("/FolderService.svc/json/Folders", await path);
            Assert.Equal(GeneralResponseStatus.OK, response.Status);
            Assert.Equal("Shelf", response.Result.Single().Title);
            Assert.Equal(3, response.Result[0].Permission);
        }

        /// <summary>
        /// A 500 maps to InternalServerError with no revocation; a 401 maps to UnexpectedError and
        /// raises AccessTokenRevoked.
        /// </summary>
        [Theory]
        [InlineData(500, GeneralResponseStatus.InternalServerError, false)]
        [InlineData(401, GeneralResponseStatus.UnexpectedError, true)]
        public async Task FailedCall_GivesStatusAndRaisesRevokeOn401(int httpStatus, GeneralResponseStatus status, bool revoked)
        {
            var (listener, _) = Serve(httpStatus, "\"no\"");
            var client = new BaseServiceClient();
            var wasRevoked = false;
            client.AccessTokenRevoked += (s, e) => wasRevoked = true;

            var response = await client.CheckBarcodeExist("B1");

            listener.Stop();
            Assert.Equal(status, response.Status);
            Assert.Equal(revoked, wasRevoked);
        }

        [Fact]
        public async Task NoServer_GivesNoInternet()
        {
            var (listener, _) = Serve(200, "true");
            // With the listener stopped before the call, the connection fails, and the client
            // reports NoInternet instead of an HTTP status.
            listener.Stop();

            var response = await new BaseServiceClient().CheckBarcodeExist("B1");

            Assert.Equal(GeneralResponseStatus.NoInternet, response.Status);
        }
    }
}
