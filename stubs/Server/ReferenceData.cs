// Stand-in for the app's backend web services: the reference data a real backend holds (lookups,
// products and links, distributors, cities by ZIP code, content items, printable forms), read
// from the plain data files in Data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace belroRel.Server
{
    /// <summary>The settings of Data/app.json.</summary>
    public sealed class ServerSettings
    {
        public string ClientId { get; set; }
        public List<string> ClientSecrets { get; set; }
        public string AndroidBuildVersion { get; set; }
        public string iOSBuildVersion { get; set; }
        public int SessionHours { get; set; }
        public int OrderStageSeconds { get; set; }
        public string AssessmentProgramCode { get; set; }
        public int AssessmentCycleDays { get; set; }
        public int FindPatientAttemptLimit { get; set; }
        public int VerificationAttemptLimit { get; set; }
        public int CodeMinutes { get; set; }
        public string RentalUnitItemId { get; set; }
        public string RentalUnitDescription { get; set; }
        public string Courier { get; set; }
        public string SalesRepName { get; set; }
        public string SalesRepPhone { get; set; }
        public string SalesRepEmail { get; set; }
        public string CSRName { get; set; }
        public string CSRPhone { get; set; }
        public string CSREmail { get; set; }
        public List<string> Permissions { get; set; }
    }

    public sealed class ReferenceData
    {
        /// <summary>Text that marks a place in the data files where the server's own address goes.</summary>
        public const string ServerToken = "{server}";

        public ServerSettings Settings { get; private set; }
        public List<LookupItem> Lookups { get; private set; }
        public Products Products { get; private set; }
        public List<ProductLink> ProductLinks { get; private set; }
        public List<ScrollingOption> ScrollingOptions { get; private set; }
        public List<ClinicalDocumentType> ClinicalDocumentTypes { get; private set; }
        public List<Distributor> Distributors { get; private set; }
        public List<ZipCity> Cities { get; private set; }
        public Dictionary<string, JObject> ContentItems { get; private set; }
        public string FilesFolder { get; private set; }

        public static ReferenceData Load(string folder)
        {
            var data = new ReferenceData();
            data.Settings = Read<ServerSettings>(folder, "app.json");
            data.Lookups = Read<List<LookupItem>>(folder, "lookups.json");
            data.Products = Read<Products>(folder, "products.json");
            data.ProductLinks = Read<List<ProductLink>>(folder, "product-links.json");
            data.ScrollingOptions = Read<List<ScrollingOption>>(folder, "scrolling-options.json");
            data.ClinicalDocumentTypes = Read<List<ClinicalDocumentType>>(folder, "clinical-document-types.json");
            data.Distributors = Read<List<Distributor>>(folder, "distributors.json");
            data.Cities = ReadCities(Path.Combine(folder, "cities.csv"));
            data.ContentItems = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in JObject.Parse(File.ReadAllText(Path.Combine(folder, "content.json"))).Properties())
            {
                // The app reads any content body holding "Message" or "Session" as no data.
                string text = item.Value.ToString(Formatting.None);
                if (text.Contains("Message") || text.Contains("Session"))
                    throw new InvalidDataException("content item " + item.Name + " holds a word the app reads as no data");
                data.ContentItems[item.Name] = (JObject)item.Value;
            }
            data.FilesFolder = Path.Combine(folder, "files");
            return data;
        }

        /// <summary>The Data folder beside the server's assembly.</summary>
        public static string DefaultFolder()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Data");
            if (Directory.Exists(folder))
                return folder;
            return Path.Combine(Path.GetDirectoryName(typeof(ReferenceData).Assembly.Location), "Data");
        }

        public string LookupDescription(string lookupType, string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            var item = Lookups.FirstOrDefault(l => string.Equals(l.LookupType, lookupType, StringComparison.OrdinalIgnoreCase) && l.LookupValue == value);
            return item != null ? item.LookupDescription : value;
        }

        public Product FindProduct(string productId)
        {
            return Products.Product.FirstOrDefault(p => string.Equals(p.ProductID, productId, StringComparison.OrdinalIgnoreCase));
        }

        public string ProductName(string productId, string sizeId)
        {
            var product = FindProduct(productId);
            if (product == null)
                return null;
            var size = product.Sizes != null && product.Sizes.Size != null ? product.Sizes.Size.FirstOrDefault(s => s.ID == sizeId) : null;
            return size == null ? product.ProductName : product.ProductName + ", " + size.Name;
        }

        /// <summary>A file of Data/files by its relative path; null for paths that leave the folder.</summary>
        public string FilePath(string relative)
        {
            if (string.IsNullOrWhiteSpace(relative))
                return null;
            string root = Path.GetFullPath(FilesFolder) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(FilesFolder, relative.TrimStart('/', '\\')));
            return path.StartsWith(root, StringComparison.Ordinal) && File.Exists(path) ? path : null;
        }

        static T Read<T>(string folder, string name)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(folder, name)));
        }

        static List<ZipCity> ReadCities(string path)
        {
            var cities = new List<ZipCity>();
            foreach (string line in File.ReadAllLines(path).Skip(1))
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;
                string[] parts = line.Split(',');
                cities.Add(new ZipCity
                {
                    Zip = parts[0].Trim(),
                    CityName = parts[1].Trim(),
                    StateCode = parts[2].Trim(),
                    StateName = parts[3].Trim(),
                    InBiddingArea = parts[4].Trim() == "Y"
                });
            }
            return cities;
        }
    }

    /// <summary>A line of Data/cities.csv: a city served by a ZIP code, and whether the ZIP code
    /// lies in a competitive bidding area.</summary>
    public sealed class ZipCity
    {
        public string Zip { get; set; }
        public string CityName { get; set; }
        public string StateCode { get; set; }
        public string StateName { get; set; }
        public bool InBiddingArea { get; set; }
    }
}
