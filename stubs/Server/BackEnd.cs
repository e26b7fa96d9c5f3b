// Stand-in for the app's back end (app manager, sign-in and code verification), which can't be had
// here. It serves on 127.0.0.1 the four calls the app makes, at the paths Config builds for the
// default environment, and answers each from data.json and what it has been sent: it checks the
// client id/secret headers and the access tokens it issued, and records device ids and scans.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace AlvoNix.Server
{
    public class BackEnd
    {
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonObject data;
        readonly HashSet<string> issuedTokens = new HashSet<string>();

        /// <summary>
        /// Device ids recorded per customer id, and every scan recorded.
        /// </summary>
        public Dictionary<int, HashSet<string>> Devices { get; } = new Dictionary<int, HashSet<string>>();
        public List<JsonObject> Scans { get; } = new List<JsonObject>();

        public BackEnd(string dataPath)
        {
            data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
        }

        public static void Main(string[] args)
        {
            var app = Create(args);
            app.Run();
        }

        /// <summary>
        /// The web application, listening where --urls says (127.0.0.1:5080 when not given).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080/");
            }
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var backEnd = new BackEnd(Path.Combine(AppContext.BaseDirectory, "data.json"));
            builder.Services.AddSingleton(backEnd);
            var app = builder.Build();
            app.Use(backEnd.Print);
            app.MapGet("/ECAAppManagerAPI/v2/AppConfiguration/GetAppConfigurations", backEnd.GetAppConfigurations);
            app.MapPost("/AppConfiguration/SaveScanDeviceId", backEnd.SaveScanDeviceId);
            app.MapPost("/User/Validate", backEnd.ValidateUser);
            app.MapPost("/v2/ScanCode/Savedetails", backEnd.SaveScanDetails);
            return app;
        }

        /// <summary>
        /// Prints each request and what was answered.
        /// </summary>
        async Task Print(HttpContext context, Func<Task> next)
        {
            var body = context.Response.Body;
            using (var copy = new MemoryStream())
            {
                context.Response.Body = copy;
                await next();
                copy.Position = 0;
                var answer = new StreamReader(copy).ReadToEnd();
                Console.WriteLine("server: " + context.Request.Method + " " + context.Request.Path + context.Request.QueryString
                    + " -> " + context.Response.StatusCode + " " + (answer.Length > 200 ? answer.Substring(0, 200) + "..." : answer));
                copy.Position = 0;
                await copy.CopyToAsync(body);
                context.Response.Body = body;
            }
        }

        bool HasClient(HttpRequest request, JsonNode pair, string idName, string secretName)
        {
            return pair != null
                && request.Headers["client_id"] == (string)pair[idName]
                && request.Headers["client_secret"] == (string)pair[secretName];
        }

        IEnumerable<JsonObject> Configurations => data["Configurations"].AsObject().Select(c => c.Value.AsObject());

        IResult GetAppConfigurations(HttpRequest request, string AppPackageId)
        {
            if (!HasClient(request, data["AppManager"], "ClientId", "ClientSecret"))
            {
                return Results.Unauthorized();
            }
            var configuration = AppPackageId == null ? null : data["Configurations"][AppPackageId];
            return configuration == null ? Results.NotFound() : Results.Text(configuration.ToJsonString(Plain), "application/json");
        }

        IResult SaveScanDeviceId(string ScanDeviceId, int CustomerId)
        {
            if (string.IsNullOrEmpty(ScanDeviceId) || !Configurations.Any(c => (int)c["CustomerId"] == CustomerId))
            {
                return Results.NotFound();
            }
            lock (Devices)
            {
                if (!Devices.ContainsKey(CustomerId))
                {
                    Devices[CustomerId] = new HashSet<string>();
                }
                Devices[CustomerId].Add(ScanDeviceId);
                return Results.Json(new { IsSuccess = true, CustomerId, DeviceCount = Devices[CustomerId].Count });
            }
        }

        IResult ValidateUser(HttpRequest request, JsonObject body)
        {
            if (!Configurations.Any(c => HasClient(request, c["UserAuthResponse"], "Client_Id", "Client_Secret")))
            {
                return Results.Unauthorized();
            }
            var userName = (string)body?["username"];
            var password = (string)body?["password"];
            var user = data["Users"].AsArray().FirstOrDefault(u => (string)u["UserName"] == userName && (string)u["Password"] == password);
            if (user == null || string.IsNullOrEmpty((string)body["ScanDeviceId"]))
            {
                return Results.Json(new { IsSuccess = false });
            }
            var token = Guid.NewGuid().ToString("N");
            lock (issuedTokens)
            {
                issuedTokens.Add(token);
            }
            return Results.Json(new { IsSuccess = true, Role = "Inspector", access_token = token, token_type = "bearer", expires_in = "86400" });
        }

        IResult SaveScanDetails(HttpRequest request, JsonObject body)
        {
            if (!Configurations.Any(c => HasClient(request, c["ScanCodeAuthResponse"], "Client_Id", "Client_Secret")))
            {
                return Results.Unauthorized();
            }
            string token = request.Headers["access_token"];
            lock (issuedTokens)
            {
                if (!string.IsNullOrEmpty(token) && !issuedTokens.Contains(token))
                {
                    return Results.Unauthorized();
                }
            }
            var scanCode = (string)body?["ScanCode"];
            var code = data["Codes"].AsArray().FirstOrDefault(c => (string)c["Code"] == scanCode);
            lock (Scans)
            {
                Scans.Add(new JsonObject { ["Scan"] = body?.DeepClone(), ["SignedIn"] = !string.IsNullOrEmpty(token) });
            }
            if (code == null)
            {
                return Results.Json(new { IsValid = false, IsPackCode = false });
            }
            if (!(bool)code["IsValid"])
            {
                return Results.Json(new { IsValid = false, IsPackCode = (bool)code["IsPackCode"] });
            }
            var answer = new JsonObject { ["IsValid"] = true, ["IsPackCode"] = (bool)code["IsPackCode"] };
            if ((bool)code["IsPackCode"])
            {
                answer["pack"] = code["pack"].DeepClone();
            }
            else
            {
                answer["Aggregation"] = code["Aggregation"].DeepClone();
            }
            return Results.Text(answer.ToJsonString(Plain), "application/json");
        }
    }
}
