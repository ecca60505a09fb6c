// Stand-in for the app's backend web services: content items (licence agreement, privacy
// policy, privacy notice, text message terms, printable forms, wound program texts), the files
// they link to, documents of other hosts, distributors and distributor contact requests, and the
// web pages the app opens in a browser (therapy guide, shipment tracking).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;

namespace belroRel.Server
{
    public static class ContentEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            // P1: a content item, as a JSON string literal holding the item's JSON. Content is
            // public: the app asks for the text message terms before any session exists.
            app.MapGet("/providerservice/CMS/GetContent/{itemId}", (HttpRequest request, string itemId) =>
            {
                Newtonsoft.Json.Linq.JObject item;
                if (!store.Data.ContentItems.TryGetValue((itemId ?? "").Trim().Trim('{', '}'), out item))
                    return Results.NotFound();
                string json = item.ToString(Formatting.None).Replace(ReferenceData.ServerToken, Wire.ServerBase(request));
                return Wire.JsonStringLiteral(json);
            });

            // P6: the content of a file a content item links to, as a JSON string literal of its
            // Base64 text.
            app.MapPost("/providerservice/CMS/GetFileContent", async (HttpRequest request) =>
            {
                var body = await Wire.ReadJsonObjectAsync(request);
                string path = store.Data.FilePath(Wire.Text(body, "Path"));
                if (path == null)
                    return Results.NotFound();
                return Wire.JsonStringLiteral(Convert.ToBase64String(File.ReadAllBytes(path)));
            });

            // The files content items and product links point at (PDF documents, web pages).
            Func<string, IResult> serve = path =>
            {
                string file = store.Data.FilePath(path);
                if (file == null)
                    return Results.NotFound();
                string type = file.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? "application/pdf"
                    : file.EndsWith(".html", StringComparison.OrdinalIgnoreCase) ? "text/html; charset=utf-8"
                    : "application/octet-stream";
                return Results.File(File.ReadAllBytes(file), type);
            };
            app.MapGet("/files/{**path}", serve);
            // A document of another host (a content server), at its own path: the phone's network
            // hands the requests for other hosts to this server.
            app.MapGet("/{**path}", serve);

            // A30: the active distributors.
            app.MapPost("/api/QUATALIXDistributors.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    if (BackendServer.SessionProvider(store, form["key"]) == null)
                        return Wire.NoData();
                }
                return Wire.Json(store.Data.Distributors.Where(d => d.Status == 1).ToList());
            });

            // A31: a request to be contacted by a distributor; the request goes to the log, which
            // stands for the distributor's mail box.
            app.MapPost("/api/QUATALIXDistributorRequests", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    int distributorId = AccountEndpoints.ToInt(form["DistributorID"]);
                    var distributor = store.Data.Distributors.FirstOrDefault(d => d.DistributorID == distributorId);
                    if (distributor == null)
                        return Wire.Refused("No such distributor.");
                    var entry = form.Names.Where(n => n != "key").ToDictionary(n => n, n => form[n]);
                    entry["ProviderID"] = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture);
                    entry["CreatedOn"] = Wire.IsoDate(DateTime.Now);
                    store.DistributorRequests.Add(entry);
                    Console.WriteLine("distributor contact request for {0} ({1}): {2} {3}, {4}, {5}",
                        distributor.DistributorName, distributor.CylevanChannelsEmail, form["RequestorFirstName"], form["RequestorLastName"], form["RequestorEmail"], form["RequestorPhone"]);
                    return Results.Ok();
                }
            });

            // O1: the therapy guide pages the app opens in the browser; userID is the Base64 form
            // of the provider's e-mail address.
            app.MapGet("/wtg/{**page}", (HttpRequest request, string page) =>
            {
                string name = (page ?? "").Trim('/');
                string title = name == "home" ? "Therapy guide" : name == "allTherapies" ? "All therapies" : null;
                if (title == null)
                    return Results.NotFound();
                string who = "";
                string userId = request.Query["userID"].ToString();
                lock (store.Gate)
                {
                    var account = store.Providers.FirstOrDefault(p => Convert.ToBase64String(Encoding.ASCII.GetBytes(p.Profile.EmailAddress)) == userId);
                    if (account != null)
                        who = account.Profile.FirstName + " " + account.Profile.LastName;
                }
                var html = new StringBuilder();
                html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(title).Append("</title></head><body>");
                html.Append("<h1>").Append(WebUtility.HtmlEncode(title)).Append("</h1>");
                html.Append(who.Length > 0 ? "<p>Signed in as " + WebUtility.HtmlEncode(who) + ".</p>" : "<p>Not signed in.</p>");
                if (name == "home")
                    html.Append("<p><a href=\"allTherapies?userID=").Append(WebUtility.UrlEncode(userId)).Append("\">All therapies</a></p>");
                else
                    html.Append("<ul>").Append(string.Concat(store.Data.Lookups.Where(l => l.LookupType == "WOUND_TYPE_THERAPY").OrderBy(l => l.LookupSort)
                        .Select(l => "<li>" + WebUtility.HtmlEncode(l.LookupDescription) + "</li>"))).Append("</ul>");
                html.Append("</body></html>");
                return Results.Content(html.ToString(), "text/html; charset=utf-8");
            });

            // The tracking page a shipped order's TrackingLink opens.
            app.MapGet("/tracking/{trackingNumber}", (string trackingNumber) =>
            {
                lock (store.Gate)
                {
                    var order = store.Orders.FirstOrDefault(o => o.TrackingNumber == trackingNumber);
                    if (order == null)
                        return Results.NotFound();
                    OrderProgress.Refresh(store, order);
                    string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Shipment " + WebUtility.HtmlEncode(trackingNumber)
                        + "</title></head><body><h1>Shipment " + WebUtility.HtmlEncode(trackingNumber) + "</h1><p>"
                        + WebUtility.HtmlEncode(store.Data.Settings.Courier) + ": " + WebUtility.HtmlEncode(order.Order.RentalOrderStatusName) + "</p></body></html>";
                    return Results.Content(html, "text/html; charset=utf-8");
                }
            });
        }
    }
}
