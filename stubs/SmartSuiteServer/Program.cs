// Stands for the SmartSuite web service that Obmevan.SmartSuite.SL's Refit client (IServiceRefitClient) calls: the same
// WCF-style JSON routes on 127.0.0.1, answered from the users, folders, materials, documents and risk
// assessments of seed.json. Saves, geotags and sign-ins live in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SmartSuiteServer
{
    public partial class Program
    {
        /// <summary>
        /// Arguments: a port number, or --urls http://127.0.0.1:PORT; optionally --seed path/to/seed.json.
        /// </summary>
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", seed = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
                else if (int.TryParse(args[i], out var port)) url = $"http://127.0.0.1:{port}";
            }
            var app = Start(url, seed);
            Console.WriteLine($"SmartSuite server listening on {string.Join(", ", app.Urls)}");
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts the server and returns it running; port 0 picks a free port (read it from Urls).
        /// </summary>
        public static WebApplication Start(string url, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            new Service(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json")).Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    internal class Service
    {
        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly object _lock = new object();
        private readonly JsonObject _seed;
        private readonly Dictionary<string, JsonNode> _sessions = new Dictionary<string, JsonNode>();

        public Service(string seedPath)
        {
            _seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
        }

        public void Map(WebApplication app)
        {
            const string a = "/AuthenticateService.svc/json/", c = "/CommonService.svc/json/", s = "/SynchronizeService.svc/json/",
                d = "/DocumentService.svc/json/", f = "/FolderService.svc/json/";
            app.MapPost(a + "Authenticate", async ctx => await Reply(ctx, b => Authenticate(ctx, b, false)));
            app.MapPost(a + "AuthenticateSso", async ctx => await Reply(ctx, b => Authenticate(ctx, b, true)));
            app.MapGet(a + "CanDomainAuthBySso", ctx => Reply(ctx, _ => Domain(ctx.Request.Query["domainName"])?["SsoEnabled"]?.GetValue<bool>() == true));
            app.MapGet(c + "GetDefaultMsdsSettings", ctx => Reply(ctx, _ => DefaultSds(ctx)));
            app.MapGet(c + "GetCountries", ctx => Reply(ctx, _ => Msds(ctx, "Countries").Select(Country)));
            app.MapGet(c + "GetLanguages", ctx => Reply(ctx, _ => Msds(ctx, "Languages").Select(Item)));
            app.MapGet(c + "GetMSDSFormats", ctx => Reply(ctx, _ => Arr("MsdsFormats").Select(Item)));
            app.MapGet(c + "GetCountrySettings", ctx =>
            {
                var country = ById("Countries", Num(ctx.Request.Query["countryId"]));
                if (country != null) return Reply(ctx, _ => CountrySettings(country));
                ctx.Response.StatusCode = 404;
                return Task.CompletedTask;
            });
            app.MapGet(s + "GetSettingsForCountry/{countryId}", ctx =>
            {
                var country = ById("Countries", Num(ctx.Request.RouteValues["countryId"]));
                return Reply(ctx, _ => country == null ? Wrap(null, 404, "Country not found") : Wrap(CountrySettings(country)));
            });
            app.MapGet(s + "GetAllDataWithoutRa", ctx => Reply(ctx, _ => Wrap(UserData(ctx, false))));
            app.MapGet(s + "GetAllData", ctx => Reply(ctx, _ => Wrap(UserData(ctx, true))));
            app.MapGet(s + "GetSynchronizationInfo", ctx => Reply(ctx, _ => new
            {
                RiskAssessmentCount = Arr("RiskAssessments").Count(r => Under(Num(r["FolderId"]), Num(Root()["FolderId"]))),
                RiskAssessmentPageSize = Num(_seed["Synchronization"]["RiskAssessmentPageSize"]),
                MaxParallelThreadsCount = Num(_seed["Synchronization"]["MaxParallelThreadsCount"]),
                EnterpriseFolderId = Num(Root()["FolderId"]),
                IsPersonAtRiskProvided = _seed["Synchronization"]["IsPersonAtRiskProvided"]
            }));
            app.MapPost(s + "GetRiskAssessmentByPage", async ctx => await Reply(ctx, b => new
            {
                RiskAssessments = RiskAssessments(Num(b["FolderId"]), (int)Math.Max(1, Num(b["PageNumber"]) ?? 1),
                    (int)(Num(b["PageItemsCount"]) ?? int.MaxValue), b["IsUsePersonAtRisk"]?.GetValue<bool>() == true),
                RiskAssessmentParameters = (JsonNode)null
            }));
            app.MapGet(s + "GetRiskAssessmentInitData", ctx => Reply(ctx, _ => _seed["RiskAssessmentInitData"]));
            app.MapPost(s + "SaveRiskAssessment", async ctx => await Reply(ctx, b => Save(ctx, b)));
            app.MapGet("/MaterialService.svc/json/SearchMaterials", ctx => Reply(ctx, _ => SearchMaterials(ctx.Request.Query["materialName"],
                (int)Math.Max(1, Num(ctx.Request.Query["pageNumber"]) ?? 1), (int)(Num(ctx.Request.Query["pageSize"]) ?? 20))));
            app.MapPost(d + "GetDocumentsByMaterialId", async ctx => await Reply(ctx, b => Documents(ctx, b)));
            app.MapPost(d + "SearchVendorDocuments", async ctx => await Reply(ctx, b => VendorDocuments(ctx, b)));
            app.MapPost(d + "GetRiskAssessmentReport", async ctx => await Report(ctx));
            app.MapGet("/DocumentService.svc/Download/{id}", async ctx => await Download(ctx));
            app.MapPost(f + "SetGeoTagToFolder", async ctx => await Reply(ctx, b => GeoTag(Num(b["FolderId"]), b["Latitude"], b["Longitude"])));
            app.MapPost(f + "ResetFolderGeoTag", async ctx => await Reply(ctx, _ => GeoTag(Num(ctx.Request.Query["folderId"]), null, null)));
            app.MapGet(f + "GetFolderGeoTag", ctx => Reply(ctx, _ => Folder(Num(ctx.Request.Query["folderId"]))?["Latitude"] != null));
        }

        // Reads the JSON body (any letter case), runs the handler under the store lock and writes its
        // result as PascalCase JSON.
        private async Task Reply(HttpContext ctx, Func<JsonObject, object> handler)
        {
            JsonObject body = null;
            if (HttpMethods.IsPost(ctx.Request.Method) && (ctx.Request.ContentLength ?? 1) > 0)
            {
                var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject;
            }
            string json;
            lock (_lock)
            {
                json = JsonSerializer.Serialize(handler(body ?? new JsonObject(new JsonNodeOptions { PropertyNameCaseInsensitive = true })), _json);
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(json);
        }

        private object Authenticate(HttpContext ctx, JsonObject b, bool sso)
        {
            var domain = Domain(b["Domain"]?.ToString());
            var user = Arr("Users").FirstOrDefault(u => domain != null && Same(u["Domain"], domain["Name"]) && Same(u["UserName"], sso ? b["Username"] : b["Login"]));
            var (code, message) = user == null ? (241, "No such user")
                : user["Locked"]?.GetValue<bool>() == true ? (243, "User is locked")
                : !sso ? (user["Password"]?.ToString() == b["Password"]?.ToString() ? (200, null) : (242, "Incorrect password"))
                : domain["SsoEnabled"]?.GetValue<bool>() == true && user["SsoToken"] != null && user["SsoToken"].ToString() == b["Token"]?.ToString()
                    ? (200, null) : (242, "Single sign-on is not accepted for this user");
            if (code != 200)
            {
                return new { Result = (object)null, ErrorCode = code, ErrorMessage = message, ErrorMessageCode = code.ToString() };
            }
            var token = Guid.NewGuid().ToString("N");
            _sessions[token] = user;
            ctx.Response.Headers["Token"] = token;
            ctx.Response.Cookies.Append("Token", token);
            return new
            {
                Result = new { User = new { Domain = domain["Name"], UserName = user["UserName"], SystemPrivileges = user["SystemPrivileges"] } },
                ErrorCode = 200, ErrorMessage = (string)null, ErrorMessageCode = (string)null
            };
        }

        // The signed-in user from the Token (or Authorization) header or cookie; null when none.
        private JsonNode SessionUser(HttpContext ctx)
        {
            string token = ctx.Request.Headers["Token"].FirstOrDefault() ?? ctx.Request.Headers["Authorization"].FirstOrDefault()?.Split(' ').Last()
                ?? ctx.Request.Cookies["Token"];
            return token != null && _sessions.TryGetValue(token, out var user) ? user : null;
        }

        private object DefaultSds(HttpContext ctx)
        {
            var settings = (Domain(SessionUser(ctx)?["Domain"]?.ToString()) ?? Arr("Domains").First())["DefaultMsdsSettings"];
            return new
            {
                Country = Country(ById("Countries", Num(settings["CountryId"]))),
                Language = Item(ById("Languages", Num(settings["LanguageId"]))),
                MsdsFormat = Item(ById("MsdsFormats", Num(settings["MsdsFormatId"])))
            };
        }

        private IEnumerable<JsonNode> Msds(HttpContext ctx, string list) =>
            Arr(list).Where(x => !bool.TryParse(ctx.Request.Query["isMsdsOnly"], out var only) || !only || x["IsMsds"]?.GetValue<bool>() == true);

        private object Country(JsonNode c) => c == null ? null : new { Id = c["Id"], Name = c["Name"], Languages = Ids(c["LanguageIds"], "Languages").Select(Item) };

        private static object Item(JsonNode x) => x == null ? null : new { Id = x["Id"], Name = x["Name"] };

        private object CountrySettings(JsonNode c) => new
        {
            Country = Country(c),
            MsdsFormats = Ids(c["MsdsFormatIds"], "MsdsFormats").Select(Item),
            DefaultLanguage = Item(ById("Languages", Num(c["DefaultLanguageId"]))),
            DefaultMSDSFormat = Item(ById("MsdsFormats", Num(c["DefaultMsdsFormatId"])))
        };

        private static object Wrap(object result, int code = 0, string message = null) =>
            new { ErrorCode = code, ErrorMessage = message, ErrorMessageCode = code == 0 ? null : code.ToString(), Result = result };

        private object UserData(HttpContext ctx, bool withRiskAssessments)
        {
            // The device gets the materials that sit in folders; the online search covers all materials.
            var synced = Arr("Materials").Where(m => Arr("FolderDocumentMaterialReferences").Any(r => Num(r["MaterialId"]) == Num(m["MaterialId"]))).ToList();
            return new
            {
                SdsSettings = DefaultSds(ctx),
                Controls = Arr("Controls"),
                FolderDocumentMaterialReferences = Arr("FolderDocumentMaterialReferences"),
                Folders = Arr("Folders"),
                HazardRatingMaterials = synced.Select(m => new { MaterialId = m["MaterialId"], HazardRating = m["HazardRating"] }),
                Materials = synced.Select(MaterialRow),
                NewTasks = Arr("NewTasks"),
                RiskAssessmentsInfo = withRiskAssessments
                    ? new { RiskAssessments = RiskAssessments(Num(Root()["FolderId"]), 1, int.MaxValue, true), RiskAssessmentParameters = _seed["RiskAssessmentInitData"] }
                    : null
            };
        }

        private static object MaterialRow(JsonNode m) => new { Id = m["MaterialId"], MaterialId = m["MaterialId"], Name = m["Name"], CwNo = m["CwNo"], Cas = m["Cas"] };

        private object SearchMaterials(string name, int page, int size)
        {
            var found = Arr("Materials").Where(m => string.IsNullOrEmpty(name) || new[] { "Name", "Cas", "CwNo" }
                .Any(k => m[k]?.ToString().Contains(name, StringComparison.OrdinalIgnoreCase) == true)).OrderBy(m => m["Name"].ToString()).ToList();
            return new { Rows = found.Skip((page - 1) * size).Take(size).Select(MaterialRow), TotalCount = found.Count };
        }

        // One page of the stored assessments below folderId, in id order, grouped by folder.
        private object RiskAssessments(long? folderId, int page, int size, bool withPersons) =>
            Arr("RiskAssessments").Where(r => Under(Num(r["FolderId"]), folderId)).OrderBy(r => Num(r["Id"]))
                .Skip((int)Math.Min(int.MaxValue, (long)(page - 1) * size)).Take(size).Select(r => Expand(r, withPersons))
                .GroupBy(r => Num(r["FolderId"])).Select(g => new { FolderId = g.Key, RiskAssessmentsData = g.ToList() }).ToList();

        // A stored assessment with the names and material data the device shows beside it.
        private JsonObject Expand(JsonNode stored, bool withPersons)
        {
            var ra = stored.DeepClone().AsObject();
            var material = ById("Materials", Num(ra["MaterialId"]), "MaterialId");
            var task = Arr("NewTasks").SelectMany(t => t["Tasks"].AsArray()).FirstOrDefault(t => Num(t["Id"]) == Num(ra["TaskId"]) && ra["TaskId"] != null);
            var fill = new (string, JsonNode)[]
            {
                ("TableId", ra["Id"]), ("FolderName", Folder(Num(ra["FolderId"]))?["Name"]), ("ChemicalName", material?["Name"]), ("TaskName", task?["Name"]),
                ("MeltingPoint", material?["MeltingPoint"]), ("BoilingPoint", material?["BoilingPoint"]), ("RiskCodes", material?["RiskCodes"]),
                ("HazardCodes", material?["HazardCodes"]), ("MsdsId", material?["MsdsId"]), ("CwNumber", material?["CwNo"]),
                ("MaterialMsdsDate", material?["MsdsDate"]), ("State", material?["State"]), ("PersonsAtRisk", new JsonArray()), ("Controls", new JsonArray()),
                ("PPEImagesIds", new JsonArray()), ("HasGoldDataAvailable", Arr("Documents").Any(x => Num(x["MaterialId"]) == Num(ra["MaterialId"]) && x["IsCWGold"].GetValue<bool>()))
            };
            foreach (var (key, value) in fill)
            {
                if (ra[key] == null) ra[key] = value?.DeepClone();
            }
            if (!withPersons) ra["PersonsAtRisk"] = new JsonArray();
            return ra;
        }

        // Stores the assessment (new when Id is 0) and answers its id, or an error text.
        private object Save(HttpContext ctx, JsonObject b)
        {
            var id = Num(b["Id"]) ?? 0;
            var stored = Arr("RiskAssessments").FirstOrDefault(r => Num(r["Id"]) == id)?.AsObject();
            if (Folder(Num(b["FolderId"])) == null) return "Folder not found";
            if (id > 0 && stored == null) return $"Risk assessment {id} not found";
            if (stored == null)
            {
                if (ById("Materials", Num(b["MaterialId"]), "MaterialId") == null) return "Material not found";
                id = Arr("RiskAssessments").Select(r => Num(r["Id"]) ?? 0).DefaultIfEmpty().Max() + 1;
                stored = new JsonObject { ["Id"] = id };
                Arr("RiskAssessments").Add(stored);
            }
            var user = SessionUser(ctx);
            var values = new (string, JsonNode)[]
            {
                ("FolderId", b["FolderId"]), ("MaterialId", b["MaterialId"] ?? stored["MaterialId"]), ("TaskId", b["Task"]), ("Controls", b["Controls"]),
                ("OperatingTemperature", b["OperatingTemperature"]), ("HazardRating", b["HazardRating"]), ("RiskRating", b["RiskRating"]),
                ("State", b["MaterialState"]), ("PPEImagesIds", b["PPEImages"]), ("MsdsId", b["MsdsId"]), ("MaterialMsdsDate", b["MsdsDate"]),
                ("Volatility", Int(b["Volatility"]) ?? stored["Volatility"] ?? 0), ("Dustiness", Int(b["Dustiness"]) ?? stored["Dustiness"] ?? 0),
                ("ScaleOfUse", Int(b["ScaleOfUse"]) ?? 0), ("FrequencyOfUseDaily", Int(b["FrequencyOfUseInDays"]) ?? 0),
                ("FrequencyOfUseHour", Int(b["FrequencyOfUseInHours"]) ?? 0),
                ("AssessmentDate", DateTime.UtcNow.ToString("yyyy-MM-dd")), ("AssessedBy", user?["UserName"] ?? stored["AssessedBy"])
            };
            foreach (var (key, value) in values)
            {
                stored[key] = value?.DeepClone();
            }
            return id;
        }

        private object Documents(HttpContext ctx, JsonObject b)
        {
            var (language, country, group) = (Num(b["LanguageCode"]) ?? 0, Num(b["CountryCode"]) ?? 0, b["VendorGroup"]?.ToString());
            var rows = Arr("Documents").Where(x => Num(x["MaterialId"]) == Num(b["MaterialId"])
                    && (x["FolderId"] == null || Num(x["FolderId"]) == Num(b["FolderId"]))
                    && (b["HideGold"]?.GetValue<bool>() != true || !x["IsCWGold"].GetValue<bool>())
                    && (b["ShowOnlyGold"]?.GetValue<bool>() != true || x["IsCWGold"].GetValue<bool>())
                    && (language <= 0 || Num(x["LanguageId"]) == language) && (country <= 0 || Num(x["CountryId"]) == country)
                    && (string.IsNullOrEmpty(group) || ById("Vendors", Num(x["VendorId"]))?["Name"]?.ToString() == group))
                .Select(x => Document(ctx, x)).ToList();
            return new { Rows = rows, TotalCount = rows.Count };
        }

        // IsShowOwn keeps the folder's own sheets only; otherwise the public vendor sheets come too.
        // A body with MaterialIds/VendorIds (GetAllDocumentsPerRequest) filters by those lists.
        private object VendorDocuments(HttpContext ctx, JsonObject b)
        {
            var materials = (b["MaterialIds"] as JsonArray)?.Select(Num).ToList() ?? new List<long?> { Num(b["MaterialId"]) };
            var vendors = (b["VendorIds"] as JsonArray)?.Select(Num).ToList();
            var own = b["IsShowOwn"]?.GetValue<bool>() == true;
            var found = Arr("Documents").Where(x => !x["IsCWGold"].GetValue<bool>() && materials.Contains(Num(x["MaterialId"]))
                && (x["FolderId"] == null ? !own : Num(x["FolderId"]) == Num(b["FolderId"])) && (vendors == null || vendors.Contains(Num(x["VendorId"])))).ToList();
            return new
            {
                Documents = found.Select(x => Document(ctx, x)),
                Filter = new { VendorFilter = found.Select(x => ById("Vendors", Num(x["VendorId"]))).Where(v => v != null).Distinct().Select(Item) }
            };
        }

        private object Document(HttpContext ctx, JsonNode x)
        {
            var country = ById("Countries", Num(x["CountryId"]));
            var language = ById("Languages", Num(x["LanguageId"]));
            var material = ById("Materials", Num(x["MaterialId"]), "MaterialId");
            return new
            {
                ExternalUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}/DocumentService.svc/Download/{x["DocumentId"]}?cn={country["Code"]}&ln={language["Code"]}",
                LanguageId = x["LanguageId"], CountryId = x["CountryId"], CountryCode = country["Code"], LanguageCode = language["Code"],
                SourceType = x["SourceType"], MaterialId = x["MaterialId"], FolderId = x["FolderId"], DocNo = x["DocNo"], IsCWGold = x["IsCWGold"],
                VendorId = x["VendorId"], PreferredVendor = ById("Vendors", Num(x["VendorId"]))?["Name"], Name = $"{material?["Name"]} SDS",
                FileName = $"{x["DocNo"]}.pdf", IsPrivate = x["IsPrivate"]
            };
        }

        // The report PDF of the stored assessment named by TaskChemicalId, with the request's texts.
        private async Task Report(HttpContext ctx)
        {
            var b = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync(), new JsonNodeOptions { PropertyNameCaseInsensitive = true }).AsObject();
            string[] lines;
            lock (_lock)
            {
                var stored = Arr("RiskAssessments").FirstOrDefault(r => Num(r["Id"]) == Num(b["TaskChemicalId"]));
                if (stored == null)
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                var ra = Expand(stored, true);
                var controls = ra["Controls"].AsArray().Select(id => ById("Controls", Num(id))?["Name"]?.ToString()).Where(n => n != null);
                lines = new[]
                {
                    $"Risk assessment report {ra["Code"]} (id {ra["Id"]})",
                    $"Folder: {ra["FolderName"]}", $"Chemical: {ra["ChemicalName"]} ({ra["CwNumber"]}), SDS {ra["MsdsId"]}",
                    $"Task: {b["TaskName"] ?? ra["TaskName"]}   Job: {b["JobName"] ?? ra["JobName"]}",
                    $"Physical state: {ra["State"]}   Operating temperature: {ra["OperatingTemperature"]}",
                    $"Hazard rating: {ra["HazardRating"]}   Risk rating: {ra["RiskRating"]}",
                    $"Dustiness or volatility: {b["DustinessOrVolatility"]}   Scale of use: {b["ScaleOfUse"]}",
                    $"Frequency of use: {b["FrequencyOfUseDaily"]}, {b["FrequencyOfUseHour"]}",
                    $"Controls: {string.Join(", ", controls)}   Adopted: {b["AdoptedControl"]} (level {b["AdoptedControlLevel"]})",
                    $"Respiratory protection: {b["RespiratoryProtection"]}   PPE images: {string.Join(", ", ra["PPEImagesIds"].AsArray())}",
                    $"Persons at risk: {string.Join(", ", (b["PersonAtRisk"] as JsonArray ?? new JsonArray()).Select(p => p?.ToString()))}",
                    $"Risk codes: {string.Join(", ", ra["RiskCodes"]?.AsArray() ?? new JsonArray())}",
                    $"Assessed by {ra["AssessedBy"]} on {ra["AssessmentDate"]}; approved by {ra["ApprovedBy"]}; reassess {ra["ReAssessmentDate"]}",
                    $"Country: {ById("Countries", Num(b["CountryId"]))?["Name"]}   Language: {ById("Languages", Num(b["LanguageId"]))?["Name"]}   " +
                        $"Format: {ById("MsdsFormats", Num(b["MsdsFormatId"]))?["Name"]}"
                };
            }
            ctx.Response.ContentType = "application/pdf";
            await ctx.Response.Body.WriteAsync(Pdf(lines));
        }

        // The sheet behind a document's ExternalUrl, made from the stored document and the query
        // (cn/ln may be codes or ids, msdsFormat an id, mtt the usage mode).
        private async Task Download(HttpContext ctx)
        {
            string[] lines;
            lock (_lock)
            {
                var doc = ById("Documents", Num(ctx.Request.RouteValues["id"]), "DocumentId");
                if (doc == null)
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                var q = ctx.Request.Query;
                var material = ById("Materials", Num(doc["MaterialId"]), "MaterialId");
                lines = new[]
                {
                    $"Safety data sheet {doc["DocNo"]}", $"Material: {material["Name"]}   CAS {material["Cas"]}   {material["CwNo"]}",
                    $"Supplier: {ById("Vendors", Num(doc["VendorId"]))?["Name"] ?? "library sheet"}",
                    $"Country: {ById("Countries", Num(doc["CountryId"]))["Name"]} (cn={q["cn"]})   Language: {ById("Languages", Num(doc["LanguageId"]))["Name"]} (ln={q["ln"]})",
                    $"Format: {ById("MsdsFormats", Num(q["msdsFormat"]))?["Name"] ?? "default"}   Usage mode: {q["mtt"]}",
                    $"Hazard statements: {string.Join(", ", material["HazardCodes"].AsArray())}",
                    $"Issued: {material["MsdsDate"]}"
                };
            }
            ctx.Response.ContentType = "application/pdf";
            await ctx.Response.Body.WriteAsync(Pdf(lines));
        }

        private bool GeoTag(long? folderId, JsonNode latitude, JsonNode longitude)
        {
            var folder = Folder(folderId);
            if (folder == null) return false;
            folder["Latitude"] = latitude?.DeepClone();
            folder["Longitude"] = longitude?.DeepClone();
            return true;
        }

        // A one-page PDF showing the lines in Helvetica.
        private static byte[] Pdf(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 40 810 Td 16 TL\n");
            foreach (var line in lines)
            {
                text.Append('(').Append(new string(line.Select(ch => ch > 255 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            }
            text.Append("ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", $"<< /Length {text.Length} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        private JsonArray Arr(string key) => _seed[key].AsArray();

        private JsonNode ById(string list, long? id, string key = "Id") => id == null ? null : Arr(list).FirstOrDefault(x => Num(x[key]) == id);

        private IEnumerable<JsonNode> Ids(JsonNode ids, string list) => ids.AsArray().Select(id => ById(list, Num(id))).Where(x => x != null);

        private JsonNode Domain(string name) => Arr("Domains").FirstOrDefault(x => Same(x["Name"], name));

        private JsonNode Folder(long? id) => ById("Folders", id, "FolderId");

        private JsonNode Root() => Arr("Folders").First(x => x["IsSystemFolder"].GetValue<bool>() && x["ParentFolderId"] == null);

        private bool Under(long? folderId, long? rootId)
        {
            for (var folder = Folder(folderId); folder != null; folder = Folder(Num(folder["ParentFolderId"])))
            {
                if (Num(folder["FolderId"]) == rootId) return true;
            }
            return false;
        }

        private static bool Same(object a, object b) => string.Equals(a?.ToString(), b?.ToString(), StringComparison.OrdinalIgnoreCase);

        // A number from a JSON number, a numeric JSON string or query text; null otherwise.
        private static long? Num(object value) => long.TryParse(value?.ToString(), out var n) ? n : null;

        private static JsonNode Int(JsonNode value) => Num(value) is long n ? JsonValue.Create(n) : null;
    }
}
