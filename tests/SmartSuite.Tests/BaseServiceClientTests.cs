/*
 * Drives the service client against a one-shot HTTP listener on a loopback port and checks both
 * sides of each call: the method, path and body the client sent, and the status and result it made
 * of the answer. Serve must be called before the client call, because it sets the static
 * BaseServiceClient.BaseAddress and starts listening before it returns. The request task is
 * awaited afterwards to get what arrived. The address is static, so the assembly turns off
 * parallel test runs and one test cannot redirect another's client.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Enums;
using Obmevan.SmartSuite.SL.Responses;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartSuite.Tests
{
    public class BaseServiceClientTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port; the listener is stopped at once so
        /// the number is free for HttpListener, or left closed on purpose.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Answers one request on a loopback port with the given status and JSON, and hands back
        /// the request line and body it got.
        /// </summary>
        private static Task<string> Serve(int status, string json)
        {
            var port = FreePort();
            BaseServiceClient.BaseAddress = $"http://127.0.0.1:{port}";
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            // Listening starts before the task is returned, so a client call made right after
            // Serve finds the port open.
            listener.Start();
            return Task.Run(async () =>
            {
                // Only one context is taken, so the listener answers a single request and then
                // stops.
                var context = await listener.GetContextAsync();
                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(json);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Stop();
                // The result is method, space, path with query, space, body; a GET has an empty
                // body, which is why SyncInfoIsReadFromTheService expects a trailing space.
                return context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body;
            });
        }

        [Fact]
        public async Task SyncInfoIsReadFromTheService()
        {
            var request = Serve(200, "{\"RiskAssessmentCount\":7,\"RiskAssessmentPageSize\":3,\"MaxParallelThreadsCount\":2}");

            var response = await new BaseServiceClient().GetSynchronizationInfo();

            Assert.Equal("GET /SynchronizeService.svc/json/GetSynchronizationInfo ", await request);
            Assert.Equal(GeneralResponseStatus.OK, response.Status);
            Assert.Equal(7, response.Result.RiskAssessmentCount);
            Assert.Equal(3, response.Result.RiskAssessmentPageSize);
        }

        [Fact]
        public async Task SavedRiskAssessmentGivesTheNewId()
        {
            // The service answers with a bare number, and the client is expected to return it as a
            // long inside a GeneralResponse<object>.
            var request = Serve(200, "12");

            var response = await new BaseServiceClient().SaveRiskAssessment(new SaveRiskAssessmentRequest { FolderId = 4, MaterialState = "solid" });

            Assert.Contains("POST /SynchronizeService.svc/json/SaveRiskAssessment {", await request);
            Assert.Contains("\"FolderId\":4", await request);
            Assert.IsType<GeneralResponse<object>>(response);
            Assert.Equal(12L, response.Result);
        }

        [Theory]
        [InlineData(500, GeneralResponseStatus.InternalServerError)]
        [InlineData(401, GeneralResponseStatus.Unauthorized)]
        public async Task ServerErrorsBecomeStatuses(int httpStatus, GeneralResponseStatus expected)
        {
            // An error status with an empty body: the response must carry the mapped status and
            // the raw HTTP code, and no result.
            var request = Serve(httpStatus, "");

            var response = await new BaseServiceClient().GetSdsSettingsAsync();

            await request;
            Assert.Equal(expected, response.Status);
            Assert.Equal((HttpStatusCode)httpStatus, response.HttpStatusCode);
            Assert.Null(response.Result);
        }

        [Fact]
        public async Task NoServerMeansNoInternet()
        {
            // A fresh free port with nothing listening, so the connection is refused; the client
            // is expected to report NoInternet rather than throw.
            BaseServiceClient.BaseAddress = $"http://127.0.0.1:{FreePort()}";

            var response = await new BaseServiceClient().GetCountriesListAsync(true);

            Assert.Equal(GeneralResponseStatus.NoInternet, response.Status);
            Assert.Null(response.Result);
        }

        [Theory]
        [InlineData("{\"ErrorCode\":200,\"Result\":{\"User\":{\"UserName\":\"demo\"}}}", AuthenticationResponseStatus.Success, "demo")]
        [InlineData("{\"ErrorCode\":242,\"ErrorMessage\":\"Password is incorrect\"}", AuthenticationResponseStatus.IncorrectPassword, null)]
        public async Task SignInAnswersBecomeStatuses(string json, AuthenticationResponseStatus expected, string userName)
        {
            // The HTTP status is 200 in both cases; the outcome comes from ErrorCode inside the
            // JSON, with 200 giving Success and the user, and 242 giving IncorrectPassword with no
            // result.
            var request = Serve(200, json);

            var response = await new BaseServiceClient().AuthenticateAsync("dom", "demo", "pw", 1, "1.0");

            // The second argument of AuthenticateAsync is expected to go out as the Login field of
            // the JSON body.
            Assert.Contains("\"Login\":\"demo\"", await request);
            Assert.Equal(expected, response.Status);
            Assert.Equal(userName, response.Result?.User.UserName);
        }
    }
}
