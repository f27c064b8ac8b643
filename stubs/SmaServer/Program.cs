// Stands for the SMA web services (the JSON routes of Obmevan.SMA.Services's IServiceRefitClient that BaseServiceClient calls) and the RFID
// web API (IRfidWebRefitClient.2): a small server on 127.0.0.1 serving the data of a seed file, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SmaServer
{
    /// <summary>
    /// The server's data: the seed file's content as changed by saves. Lock it while reading or writing.
    /// </summary>
    public class Store
    {
        public Store(JsonObject data)
        {
            Data = data;
        }

        public JsonObject Data { get; }
    }

    public static class Program
    {
        private static readonly JsonNodeOptions _ci = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// SmaServer &lt;port&gt; [seed.json]: serves on http://127.0.0.1:&lt;port&gt; until stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SmaServer <port> [seed.json]");
                Environment.Exit(2);
            }
            var app = Start("http://127.0.0.1:" + args[0], args.Length > 1 ? args[1] : null);
            Console.WriteLine("SmaServer listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server on <paramref name="url"/> (port 0 picks a free one; read it from app.Urls) with a
        /// fresh copy of the seed (default: seed.json beside the assembly). Stop it with StopAsync/DisposeAsync.
        /// </summary>
        public static WebApplication Start(string url, string seedPath = null)
        {
            var d = (JsonObject)JsonNode.Parse(File.ReadAllText(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json")), _ci);
            var store = new Store(d);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            builder.Services.AddSingleton(store);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var tokens = new Dictionary<string, string>();

            JsonArray A(string name) => (JsonArray)d[name];
            IEnumerable<(JsonNode P, JsonNode C, bool Q)> Containers() =>
                A("Products").SelectMany(p => ((JsonArray)p["Containers"] ?? new JsonArray()).Select(c => (p, c, false)))
                    .Concat(A("QuarantineProducts").SelectMany(p => ((JsonArray)p["Containers"] ?? new JsonArray()).Select(c => (p, c, true))));
            JsonNode User(JsonNode b, string login) => A("Users").FirstOrDefault(u => Eq(S(u, "Domain"), S(b, "Domain"))
                && Eq(S(u, "Login"), S(b, login)) && S(u, "Password") == S(b, "Password"));
            JsonNode Folder(long id) => A("Folders").FirstOrDefault(f => L(f, "Id") == id);
            JsonNode Item(JsonNode u) => new JsonObject { ["Id"] = C(u["Id"]), ["Name"] = C(u["Name"]) };
            JsonNode Catalogue(string field, string term) => new JsonObject
            {
                ["Products"] = Arr(((JsonArray)d["Catalogue"]["Products"]).Where(p => Has(S(p, field), term, true)).Select(C))
            };
            (JsonNode P, JsonNode C, bool Q) Find(JsonNode b) => Containers().FirstOrDefault(x => L(b, "ContainerId") != 0
                ? L(x.C, "ContainerId") == L(b, "ContainerId") : S(x.C, "Barcode") == S(b, "Barcode"));
            JsonArray History(JsonNode c)
            {
                var key = L(c, "ContainerId").ToString(CultureInfo.InvariantCulture);
                return (JsonArray)(d["History"][key] ??= new JsonArray());
            }
            bool Keep(string key, JsonNode b)
            {
                if (b is not JsonObject)
                    return false;
                d[key] = b;
                return true;
            }
            bool Sso(string domain) => A("Domains").FirstOrDefault(x => Eq(S(x, "Name"), domain))?["SsoEnabled"]?.GetValue<bool>() == true;
            // A copy of the product with only the containers kept.
            JsonNode Keeping(JsonNode p, Func<JsonNode, bool> keep)
            {
                var copy = C(p);
                copy["Containers"] = Arr(((JsonArray)p["Containers"] ?? new JsonArray()).Where(keep).Select(C));
                return copy;
            }
            // The products of the list holding any of the asked barcodes, each with only those containers.
            JsonArray ByBarcodes(string list, JsonNode b)
            {
                var asked = (b?["Barcodes"] as JsonArray ?? new JsonArray()).Select(x => S(x, null)).ToList();
                return Arr(A(list).Select(p => Keeping(p, c => asked.Contains(S(c, "Barcode")))).Where(p => p["Containers"].AsArray().Count > 0));
            }
            // One inventory item, as an Obmevan.SMA.Entities.Source SisotError: 0 applied, 2 barcode already exists, 3 container, product or folder not
            // found, 4 no barcode. Receive adds each container to the product (a new one when it has no id), Edit copies the
            // sent container onto the stored one, RelocateEdit also moves it into its folder, Delete removes it.
            int Apply(long action, JsonNode pm)
            {
                var sent = pm?["Containers"] as JsonArray;
                if (sent == null || sent.Count == 0)
                    return 3;
                foreach (var c in sent)
                {
                    var x = Find(c);
                    var folder = Folder(L(c, "FolderId"));
                    if (action == 0)
                    {
                        var product = A("Products").FirstOrDefault(p => L(p, "ProductId") == L(pm, "ProductId"));
                        if (string.IsNullOrEmpty(S(c, "Barcode")))
                            return 4;
                        if (x.C != null)
                            return 2;
                        if (folder == null || product == null && L(pm, "ProductId") != 0)
                            return 3;
                        if (product == null)
                        {
                            product = C(pm);
                            product["ProductId"] = A("Products").Select(p => L(p, "ProductId")).DefaultIfEmpty().Max() + 1;
                            product["Containers"] = new JsonArray();
                            A("Products").Add(product);
                        }
                        var added = C(c);
                        added["ContainerId"] = Containers().Select(y => L(y.C, "ContainerId")).DefaultIfEmpty().Max() + 1;
                        added["FolderName"] = C(folder["Title"]);
                        product["Containers"].AsArray().Add(added);
                        continue;
                    }
                    if (x.C == null || action == 2 && folder == null)
                        return 3;
                    if (action == 3)
                    {
                        x.P["Containers"].AsArray().Remove(x.C);
                        continue;
                    }
                    if (Containers().Any(y => y.C != x.C && S(y.C, "Barcode") == S(c, "Barcode")))
                        return 2;
                    foreach (var (key, value) in ((JsonObject)c).ToList())
                        if (key != "ContainerId" && (action == 2 || key != "FolderId" && key != "FolderName"))
                            x.C[key] = C(value);
                    if (action == 2)
                        x.C["FolderName"] = C(folder["Title"]);
                }
                return 0;
            }
            long lastBarcode = Containers().Select(x => long.TryParse(S(x.C, "Barcode"), out var n) ? n : 0).DefaultIfEmpty().Max();

            void On(string method, string path, Func<HttpRequest, JsonNode, object> handler) =>
                app.MapMethods(path, new[] { method }, async (HttpRequest r) =>
                {
                    var text = await new StreamReader(r.Body).ReadToEndAsync();
                    var body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, _ci);
                    lock (store)
                    {
                        var result = handler(r, body);
                        return result as IResult ?? Results.Json(result is JsonNode n ? n.DeepClone() : result);
                    }
                });
            string Q(HttpRequest r, string name) => r.Query[name].ToString();

            // Sign-in: Code 0 with a session token in Message, or Code 3 (invalid credentials).
            On("POST", "/AuthenticateService.svc/json/Authenticate", (r, b) =>
            {
                var u = User(b, "Login");
                if (u == null)
                    return new { Code = 3, Message = "Invalid domain, login or password" };
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = S(u, "Login");
                return new { Code = 0, Message = token };
            });
            On("GET", "/AuthenticateService.svc/json/CanDomainAuthBySso", (r, b) => Sso(Q(r, "domainName")));
            // Single sign-on: a user of a domain that allows it, whose SSO token is the one sent; Code 3 otherwise.
            On("POST", "/AuthenticateService.svc/json/AuthenticateSso", (r, b) =>
            {
                var u = A("Users").FirstOrDefault(x => Sso(S(b, "Domain")) && Eq(S(x, "Domain"), S(b, "Domain")) && Eq(S(x, "Login"), S(b, "Username"))
                    && S(x, "SsoToken") != null && S(x, "SsoToken") == S(b, "Token"));
                if (u == null)
                    return new { Code = 3, Message = "Single sign-on is not accepted for this user", Domain = S(b, "Domain"), Username = S(b, "Username"), Result = false };
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = S(u, "Login");
                return new { Code = 0, Message = token, Domain = S(u, "Domain"), Username = S(u, "Login"), Result = true };
            });
            On("GET", "/SisotService.svc/json/GetSynchronizationInfo", (r, b) =>
            {
                var info = d["SynchronizationInfo"].DeepClone();
                info["RegistredProductsCount"] = A("Products").Count;
                info["QuarantineContainersCount"] = A("QuarantineProducts").Count;
                return info;
            });
            On("GET", "/FolderService.svc/json/Folders", (r, b) => A("Folders"));
            On("GET", "/CommonService.svc/json/UsersLookup", (r, b) => Arr(A("Users").Select(Item)));
            // The owners of a folder are those listed for it or for its nearest listed ancestor; else every user.
            On("POST", "/CommonService.svc/json/GetListOfOwnersLimitedByFolder", (r, b) => Arr(((JsonArray)b).Select(f =>
            {
                long id = L(f, null), at = id;
                JsonNode rule = null;
                for (var guard = 0; rule == null && Folder(at) != null && guard < 100; guard++, at = L(Folder(at), "ParentId"))
                    rule = d["FolderOwners"].AsArray().FirstOrDefault(x => L(x, "FolderId") == at);
                var ids = rule?["OwnerIds"]?.AsArray().Select(x => L(x, null)).ToList();
                return new JsonObject
                {
                    ["FolderId"] = id,
                    ["SpecialContainerOwnerId"] = C(rule?["SpecialContainerOwnerId"]),
                    ["ListOfOwners"] = Arr(A("Users").Where(u => ids == null || ids.Contains(L(u, "Id"))).Select(Item))
                };
            })));
            On("GET", "/CommonService/json/Countries", (r, b) => A("Countries"));
            On("GET", "/CommonService/json/GetUserSettings", (r, b) => d["UserSettings"]);
            On("GET", "/CommonService/json/GetDomainSettings", (r, b) => d["DomainSettings"]);
            // A save replaces the settings that the two routes above return.
            On("POST", "/CommonService/json/SaveUserSettings", (r, b) => Keep("UserSettings", b));
            On("POST", "/CommonService/json/SaveDomainSettings", (r, b) => Keep("DomainSettings", b));
            On("GET", "/SisotService.svc/json/GetAllProductsCatalogue", (r, b) => d["Catalogue"]);
            On("GET", "/SisotService.svc/json/GetRadiationNuclideInformation", (r, b) => A("Nuclides"));
            On("GET", "/UgdService.svc/json/GetGhsCodes", (r, b) => A("GhsCodes"));
            // Ingredients whose name or synonym starts with the text, at most Count of them; hazard codes only when asked for.
            On("POST", "/UgdService.svc/json/SearchIngredients", (r, b) => Arr(A("Ingredients")
                .Where(i => Has(S(i, "Name"), S(b, "SearchValue"), false) || Has(S(i, "SynonymName"), S(b, "SearchValue"), false))
                .Take(L(b, "Count") > 0 ? (int)L(b, "Count") : int.MaxValue).Select(i =>
                {
                    var hit = C(i);
                    if (b?["IsGenerateHCodes"]?.GetValue<bool>() != true)
                        hit["HCodes"] = null;
                    return hit;
                })));
            // Each given field (UN, DGC, DGS1/DGS2 for the sub risks, PackingGroup, HazChem) must start the suggestion's; 1-based pages.
            On("GET", "/UgdService.svc/json/SearchCredoSuggestions", (r, b) =>
            {
                var fields = new[] { ("UN", "UN"), ("DGC", "DGC"), ("DGS1", "SubRisk1"), ("DGS2", "SubRisk2"), ("PackingGroup", "PackingGroup"), ("HazChem", "HazChem") };
                var hits = A("CredoSuggestions").Where(s => fields.All(f => Has(S(s, f.Item2), Q(r, f.Item1), false)));
                return Paged(hits, (int)Num(Q(r, "PageSize")), (int)Num(Q(r, "PageNumber")));
            });
            On("GET", "/UgdService.svc/json/GetUgdByMaterialId", (r, b) =>
                (object)A("Ugd").FirstOrDefault(u => L(u, "MaterialId") == Num(Q(r, "materialId"))) ?? Results.NotFound());
            // Pages are 1-based, products in id order.
            On("POST", "/SisotService.svc/json/GetContainersByPage", (r, b) => new JsonObject { ["Rows"] = Page(A("Products"), b) });
            On("POST", "/SisotService.svc/json/GetQuarantineContainersByPage", (r, b) => Page(A("QuarantineProducts"), b));
            On("GET", "/SisotService.svc/json/GetProductByCatNumberAutocomplete", (r, b) => Catalogue("CatalogueNumber", Q(r, "catNumber")));
            On("GET", "/SisotService.svc/json/GetProductByCatNameAutocomplete", (r, b) => Catalogue("CatalogueName", Q(r, "catName")));
            On("POST", "/SisotService.svc/json/GetProductsByVendorBarcodeAutocomplete", (r, b) => new JsonObject
            {
                ["Rows"] = Arr(((JsonArray)d["Catalogue"]["Products"]).Where(p => S(p, "VendorBarcode")?.StartsWith(S(b, "VendorBarcode") ?? "", StringComparison.Ordinal) == true).Select(C))
            });
            On("POST", "/SisotService.svc/json/GetRegistredContainersByBarcodes", (r, b) => new JsonObject { ["Rows"] = ByBarcodes("Products", b) });
            On("POST", "/SisotService.svc/json/GetQuarantineContainersByBarcodes", (r, b) => ByBarcodes("QuarantineProducts", b));
            // Each given field must match: anywhere in the text for a full search, else at its start.
            On("POST", "/SisotService.svc/json/SearchDocuments", (r, b) =>
            {
                bool full = b["IsFull"]?.GetValue<bool>() == true;
                var hits = A("Documents").Where(x => Has(S(x, "CatalogueName"), S(b, "DocumentName"), full)
                    && Has(S(x, "DocumentNumber"), S(b, "DocumentNo"), full) && Has(S(x, "CasNo"), S(b, "CASNo"), full));
                return new JsonObject { ["Documents"] = Paged(hits, (int)L(b, "PageSize"), (int)L(b, "Page")) };
            });
            On("POST", "/DocumentService.svc/json/GetVendorDocument", (r, b) =>
            {
                var doc = A("Documents").FirstOrDefault(x => L(x, "MaterialId") == L(b, "MaterialId"));
                return doc == null ? Results.NotFound() : new JsonObject
                {
                    ["VendorId"] = C(doc["VendorId"]), ["VendorName"] = C(doc["VendorName"]), ["CountryName"] = C(doc["CountryName"]),
                    ["DocumentName"] = C(doc["CatalogueName"]), ["DocumentNumber"] = C(doc["DocumentNumber"]), ["CasNo"] = C(doc["CasNo"])
                };
            });
            // The products matching each given field, each with its matching containers (in the folder, or below it with IncludeChilds).
            On("POST", "/SisotService.svc/json/GetContainers", (r, b) =>
            {
                bool InFolder(long at)
                {
                    for (; at != 0; at = b["IncludeChilds"]?.GetValue<bool>() == true ? L(Folder(at), "ParentId") : 0)
                        if (at == L(b, "FolderId"))
                            return true;
                    return false;
                }
                var rows = A("Products").Where(p => (L(b, "MaterialId") == 0 || L(p, "MaterialId") == L(b, "MaterialId"))
                    && Has(S(p, "MaterialName"), S(b, "MaterialName"), true) && Has(S(p, "CatalogueName"), S(b, "ContainerName"), true))
                    .Select(p => Keeping(p, c => (L(b, "FolderId") == 0 || InFolder(L(c, "FolderId"))) && Has(S(c, "Barcode"), S(b, "Barcode"), false))).Where(p => b["IncludeEmpty"]?.GetValue<bool>() == true || p["Containers"].AsArray().Count > 0);
                return new JsonObject { ["Rows"] = Paged(rows, (int)L(b, "PageSize"), (int)L(b, "PageNumber")) };
            });
            On("GET", "/SisotService.svc/json/GetQuarantineContainers", (r, b) => A("QuarantineProducts"));
            On("GET", "/SisotService.svc/json/GetVendors", (r, b) => new JsonObject { ["Vendors"] = C(d["Vendors"]) });
            On("GET", "/SisotService.svc/json/GetVendorsByName", (r, b) =>
                new JsonObject { ["Vendors"] = Arr(A("Vendors").Where(v => Has(S(v, "VendorName"), Q(r, "vendorName"), true)).Select(C)) });
            // The history file: the container as stored, then what reconciliation did to it.
            On("POST", "/SisotService.svc/json/GetContainerHistory", (r, b) =>
            {
                var x = Find(b);
                if (x.C == null)
                    return Results.NotFound();
                var lines = new List<string> { $"{S(x.P, "CreationDate")}\tContainer {S(x.C, "Barcode")} of {S(x.P, "CatalogueName")} in {S(x.C, "FolderName")}, owner {S(x.C, "OwnerName")}" };
                lines.AddRange(History(x.C).Select(h => h.GetValue<string>()));
                return new { FileContent = Encoding.UTF8.GetBytes(string.Join("\n", lines) + "\n"), FileName = $"ContainerHistory_{S(x.C, "Barcode")}.txt" };
            });
            On("GET", "/SisotService.svc/json/GetThumbContainerPhotos", (r, b) => Arr(A("Photos").Where(p => L(p, "ContainerId") == Num(Q(r, "containerId")))
                .Select(p => new JsonObject { ["Id"] = C(p["Id"]), ["ContainerId"] = C(p["ContainerId"]), ["FileName"] = C(p["FileName"]), ["Thumb"] = C(p["Content"]) })));
            On("GET", "/SisotService.svc/json/GetFullContainerPhoto", (r, b) =>
            {
                var photo = A("Photos").FirstOrDefault(p => L(p, "Id") == Num(Q(r, "photoId")));
                return photo == null ? Results.NotFound() : Convert.FromBase64String(S(photo, "Content"));
            });
            // The raw bodies of SaveAttachmentFile and SaveContainerPhoto are an Obmevan.SMA.Entities.Source AttachmentFileRequest {FullPath, Data, ContainerId}
            // as JSON. A file saved again under its path for the same container replaces the stored one and keeps its id.
            On("POST", "/SisotService.svc/json/SaveAttachmentFile", (r, b) =>
            {
                var x = Containers().FirstOrDefault(y => L(y.C, "ContainerId") == L(b, "ContainerId"));
                if (x.C == null || b["Data"] == null)
                    return Results.NotFound();
                var list = A("Attachments");
                var old = list.FirstOrDefault(f => L(f, "ContainerId") == L(b, "ContainerId") && S(f, "FullPath") == S(b, "FullPath"));
                var id = old == null ? NextId(list) : L(old, "Id");
                list.Remove(old);
                list.Add(new JsonObject { ["Id"] = id, ["ContainerId"] = C(b["ContainerId"]), ["FullPath"] = C(b["FullPath"]), ["Content"] = C(b["Data"]) });
                return new JsonObject { ["FullPath"] = C(b["FullPath"]), ["DocumentId"] = id, ["IsFileUpdated"] = old != null, ["ProductId"] = C(x.P["ProductId"]) };
            });
            On("POST", "/SisotService.svc/json/SaveContainerPhoto", (r, b) =>
            {
                if (!Containers().Any(y => L(y.C, "ContainerId") == L(b, "ContainerId")) || b["Data"] == null)
                    return false;
                A("Photos").Add(new JsonObject
                {
                    ["Id"] = NextId(A("Photos")), ["ContainerId"] = C(b["ContainerId"]), ["FileName"] = Path.GetFileName(S(b, "FullPath")), ["Content"] = C(b["Data"])
                });
                return true;
            });
            // A document with a thumbnail is a container photo, one without an attachment file.
            On("GET", "/SisotService.svc/json/DeleteAttachmentFile", (r, b) =>
            {
                var list = A(bool.TryParse(Q(r, "withThumb"), out var thumb) && thumb ? "Photos" : "Attachments");
                return list.Remove(list.FirstOrDefault(f => L(f, "Id") == Num(Q(r, "documentId"))));
            });
            On("GET", "/SisotService.svc/json/CheckBarcodeExist", (r, b) => Containers().Any(x => S(x.C, "Barcode") == Q(r, "barcode")));
            On("POST", "/SisotService.svc/json/GenerateBarcodeAutomatically", (r, b) =>
            {
                do
                    lastBarcode++;
                while (Containers().Any(x => S(x.C, "Barcode") == lastBarcode.ToString(CultureInfo.InvariantCulture)));
                return lastBarcode.ToString(CultureInfo.InvariantCulture);
            });
            // A product without a known id is added under a new one; its containers without ids get new ones.
            On("POST", "/SisotService.svc/json/SaveQuarantineProduct", (r, b) =>
            {
                var product = Pascal(b);
                var list = A("QuarantineProducts");
                var old = list.FirstOrDefault(p => L(p, "ProductId") != 0 && L(p, "ProductId") == L(product, "ProductId"));
                if (old == null)
                    product["ProductId"] = list.Select(p => L(p, "ProductId")).DefaultIfEmpty().Max() + 1;
                else
                    list.RemoveAt(list.IndexOf(old));
                var nextContainerId = Containers().Select(x => L(x.C, "ContainerId")).DefaultIfEmpty().Max();
                foreach (var c in (product["Containers"] as JsonArray ?? new JsonArray()).Where(c => L(c, "ContainerId") == 0))
                    c["ContainerId"] = ++nextContainerId;
                list.Add(product);
                return L(product, "ProductId");
            });
            On("POST", "/SisotService.svc/json/ProcessInventory", (r, b) =>
            {
                var results = new JsonObject();
                foreach (var item in b as JsonArray ?? new JsonArray())
                    results[S(item, "Guid")] = Apply(L(item, "Action"), item["ProductModel"]);
                return new JsonObject { ["Results"] = results };
            });
            On("GET", "/ReconciliationService.svc/json/IsFolderInStocktake", (r, b) => A("StocktakeFolders").Any(f => L(f, null) == Num(Q(r, "folderId"))));
            // The folder's own containers; quarantine ones start as Quarantine (3), the others as Pending (0).
            On("POST", "/StocktakeService.svc/json/GetStocktakeContainers", (r, b) => Arr(Containers().Where(x => L(x.C, "FolderId") == L(b, "FolderId")).Select(x =>
            {
                var st = d["Stocktake"][L(x.C, "ContainerId").ToString(CultureInfo.InvariantCulture)];
                return new JsonObject
                {
                    ["ContainerId"] = C(x.C["ContainerId"]), ["Barcode"] = C(x.C["Barcode"]), ["VendorBarcode"] = C(x.P["VendorBarcode"]),
                    ["ContainerName"] = C(x.P["CatalogueName"]), ["ProductId"] = C(x.P["ProductId"]), ["FolderId"] = C(x.C["FolderId"]),
                    ["FolderName"] = C(x.C["FolderName"]), ["StocktakeContainerStatus"] = C(st?["Status"]) ?? (x.Q ? 3 : 0),
                    ["ScanDate"] = C(st?["ScanDate"]), ["Latitude"] = D(x.C, "Latitude"), ["Longitude"] = D(x.C, "Longitude")
                };
            })));
            // Records each item's status, and its scan date and place when scanned, on the stored container and moves a container found
            // in another folder into the one it was found in; an unknown container is reported as deleted.
            On("POST", "/ReconciliationService.svc/json/UpdateReconciliationInventory", (r, b) =>
            {
                var inStocktake = A("StocktakeFolders").Any(f => L(f, null) == L(b, "StocktakeFolderId"));
                var errors = new JsonArray();
                foreach (var item in b["ReconciliationItems"]?.AsArray() ?? new JsonArray())
                {
                    var x = Find(item);
                    if (!inStocktake || x.C == null)
                    {
                        errors.Add(new JsonObject { ["Barcode"] = C(item["Barcode"]), ["Error"] = inStocktake ? 1 : 2 });
                        continue;
                    }
                    d["Stocktake"][L(x.C, "ContainerId").ToString(CultureInfo.InvariantCulture)] = new JsonObject
                    {
                        ["StocktakeId"] = C(b["StocktakeId"]), ["Status"] = C(item["Status"]), ["ScanDate"] = C(item["ScanDate"])
                    };
                    if (item["ScanDate"] != null)
                    {
                        x.C["Latitude"] = C(item["Latitude"]);
                        x.C["Longitude"] = C(item["Longitude"]);
                        x.C["ScanTimeStamp"] = C(item["ScanDate"]);
                    }
                    var actual = L(item, "ActualFolderId");
                    if (actual > 0 && actual != L(x.C, "FolderId") && Folder(actual) != null)
                    {
                        x.C["FolderId"] = actual;
                        x.C["FolderName"] = C(Folder(actual)["Title"]);
                    }
                    History(x.C).Add($"{S(item, "ScanDate")}\tStocktake {S(b, "StocktakeId")}: status {S(item, "Status")} in {S(x.C, "FolderName")}");
                }
                return new
                {
                    IsServerError = false, IsAnyReconciliationError = errors.Count > 0, IsFullComplete = errors.Count == 0,
                    ServerErrorMessage = (string)null, Errors = errors
                };
            });

            // RFID web API: the token is valid for SendRfidTag (sent as the Authorization header, "Bearer " optional).
            On("POST", "/Authentication/authenticate", (r, b) =>
            {
                var u = User(b, "Username");
                if (u == null)
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = S(u, "Login");
                return new Dictionary<string, string> { ["token"] = token };
            });
            On("POST", "/ApiScanner/SendRfidTag", (r, b) =>
            {
                var auth = r.Headers.Authorization.ToString();
                if (!tokens.TryGetValue(auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7) : auth, out var login))
                    return Results.Unauthorized();
                if (string.IsNullOrWhiteSpace(S(b, "message")))
                    return false;
                A("RfidTags").Add(new JsonObject { ["Tag"] = S(b, "message"), ["Login"] = login, ["Date"] = DateTime.UtcNow });
                return true;
            });

            app.Start();
            return app;
        }

        private static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>True when <paramref name="term"/> is empty or found in <paramref name="text"/> (anywhere, or at the start).</summary>
        private static bool Has(string text, string term, bool anywhere) => string.IsNullOrEmpty(term)
            || text != null && (anywhere ? text.Contains(term, StringComparison.OrdinalIgnoreCase) : text.StartsWith(term, StringComparison.OrdinalIgnoreCase));

        private static JsonNode C(JsonNode n) => n?.DeepClone();

        private static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());

        private static JsonArray Paged(IEnumerable<JsonNode> hits, int size, int page) =>
            Arr((size > 0 ? hits.Skip((Math.Max(1, page) - 1) * size).Take(size) : hits).Select(C));

        private static long NextId(JsonArray list) => list.Select(f => L(f, "Id")).DefaultIfEmpty().Max() + 1;

        private static JsonArray Page(JsonArray list, JsonNode b)
        {
            int size = (int)L(b, "PageSize"), page = Math.Max(1, (int)L(b, "PageNumber"));
            return Arr(list.OrderBy(p => L(p, "ProductId")).Skip((page - 1) * size).Take(size).Select(C));
        }

        /// <summary>The string value of a property (or of the node itself when <paramref name="name"/> is null).</summary>
        private static string S(JsonNode n, string name) => (name == null ? n : n?[name]) is JsonValue v
            ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : null;

        private static double D(JsonNode n, string name) => double.TryParse(S(n, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ? x : 0;

        private static long L(JsonNode n, string name) => (long)D(n, name);

        private static long Num(string s) => long.TryParse(s, out var x) ? x : 0;

        /// <summary>A copy whose property names start upper-case, as the entities spell them.</summary>
        private static JsonNode Pascal(JsonNode n) => n switch
        {
            JsonObject o => new JsonObject(o.Select(p => KeyValuePair.Create(char.ToUpperInvariant(p.Key[0]) + p.Key.Substring(1), Pascal(p.Value))), _ci),
            JsonArray a => Arr(a.Select(Pascal)),
            _ => C(n)
        };
    }
}
