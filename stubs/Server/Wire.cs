// Stand-in for the app's backend web services: how requests are read and answers are written,
// the way the app's ProviderServices sends and parses them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace belroRel.Server
{
    /// <summary>
    /// JSON answers written with Newtonsoft, as the app reads them. Only properties that can be
    /// set are written, so the computed getters of the app's entity classes stay out of the wire.
    /// </summary>
    public static class Wire
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new SettablePropertiesResolver(),
            DateFormatString = "yyyy-MM-ddTHH:mm:ss"
        };

        /// <summary>
        /// The body of a call whose session is missing or unknown. The app treats a 2xx body
        /// containing "Message" or "Session" as no data.
        /// </summary>
        public const string NoSessionBody = "{\"Message\":\"Session is not valid.\"}";

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static IResult Json(object value)
        {
            return Results.Content(Serialize(value), "application/json", Encoding.UTF8);
        }

        /// <summary>A raw JSON text as the body.</summary>
        public static IResult RawJson(string json)
        {
            return Results.Content(json, "application/json", Encoding.UTF8);
        }

        /// <summary>A JSON string literal holding the given text (the app decodes it twice).</summary>
        public static IResult JsonStringLiteral(string text)
        {
            return RawJson(JsonConvert.SerializeObject(text));
        }

        /// <summary>A read without a known session: 200 with a body the app reads as no data.</summary>
        public static IResult NoData()
        {
            return RawJson(NoSessionBody);
        }

        /// <summary>A write without a known session: refused, nothing is stored.</summary>
        public static IResult Unauthorized()
        {
            return Results.Content(NoSessionBody, "application/json", Encoding.UTF8, StatusCodes.Status401Unauthorized);
        }

        /// <summary>A request the backend refuses; the app shows its server-error alert for a 500.</summary>
        public static IResult Refused(string reason)
        {
            return Results.Content(JsonConvert.SerializeObject(new { Message = reason }), "application/json", Encoding.UTF8, StatusCodes.Status500InternalServerError);
        }

        public static async Task<JObject> ReadJsonObjectAsync(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                string text = await reader.ReadToEndAsync();
                if (string.IsNullOrWhiteSpace(text))
                    return new JObject();
                var token = JToken.Parse(text);
                // A body sent as a JSON string literal holding JSON is read through to its content.
                if (token.Type == JTokenType.String)
                    token = JToken.Parse((string)token);
                return token as JObject ?? new JObject();
            }
        }

        public static string Text(JObject body, string name)
        {
            var token = body.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        /// <summary>The first value of a header that the app may have set twice (client and content).</summary>
        public static string Header(HttpRequest request, string name)
        {
            string value = request.Headers[name].ToString();
            if (string.IsNullOrEmpty(value))
                return null;
            return value.Split(',').Select(v => v.Trim()).FirstOrDefault(v => v.Length > 0);
        }

        /// <summary>
        /// Reads a date the way the app sends them: culture strings, MM/dd/yyyy, dd-MMM-yyyy,
        /// dd/MM/yyyy with a day above 12, ISO dates; a time part after a space is ignored.
        /// </summary>
        public static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            text = text.Trim().Trim('\'');
            string[] formats =
            {
                "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-ddTHH:mm:ssK",
                "M/d/yyyy", "MM/dd/yyyy", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm:ss", "MM/dd/yyyy HH:mm:ss",
                "dd-MMM-yyyy", "d-MMM-yyyy", "dd MMM yyyy", "yyyyMMdd"
            };
            DateTime value;
            if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out value))
                return value;
            string firstWord = text.Split(' ')[0];
            if (DateTime.TryParseExact(firstWord, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            if (DateTime.TryParseExact(firstWord, new[] { "d/M/yyyy", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out value))
                return value;
            return null;
        }

        public static bool SameDay(string a, DateTime b)
        {
            var date = ParseDate(a);
            return date.HasValue && date.Value.Date == b.Date;
        }

        public static string IsoDate(DateTime value)
        {
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string DayDate(DateTime value)
        {
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The scheme, host and port the caller used, ending in '/'.</summary>
        public static string ServerBase(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host.Value + "/";
        }

        /// <summary>
        /// Fills the settable properties and fields of an entity from form fields of the same
        /// name (any case), converting text to the property's type; fields that do not convert are
        /// left unset.
        /// </summary>
        public static T Bind<T>(RequestForm form, T target)
        {
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0)
                    continue;
                string text = form[property.Name];
                object converted;
                if (text != null && TryConvert(text, property.PropertyType, out converted))
                    property.SetValue(target, converted);
            }
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string text = form[field.Name];
                object converted;
                if (text != null && TryConvert(text, field.FieldType, out converted))
                    field.SetValue(target, converted);
            }
            return target;
        }

        static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            var underlying = Nullable.GetUnderlyingType(type);
            bool nullable = underlying != null;
            var target = underlying ?? type;
            if (target == typeof(string))
            {
                value = text;
                return true;
            }
            if (string.IsNullOrWhiteSpace(text))
                return nullable;
            if (target == typeof(int))
            {
                int number;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    value = number;
                else if (string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
                    value = 1;
                else if (string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
                    value = 0;
                return value != null;
            }
            if (target == typeof(double))
            {
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return false;
                value = number;
                return true;
            }
            if (target == typeof(DateTime))
            {
                var date = ParseDate(text);
                if (date.HasValue)
                    value = date.Value;
                return date.HasValue;
            }
            if (target == typeof(bool))
            {
                bool flag;
                if (bool.TryParse(text, out flag))
                    value = flag;
                else
                    value = text == "1";
                return true;
            }
            return false;
        }

        sealed class SettablePropertiesResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = base.CreateProperties(type, memberSerialization);
                // Anonymous answers are written whole.
                if (type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                    return properties;
                return properties.Where(p => p.Writable).ToList();
            }
        }
    }

    /// <summary>
    /// The fields and files of a form, URL-encoded or multipart (with the app's unquoted names,
    /// repeated parts and text parts that name a file part). Names match in any case, and a name
    /// the app sends with a trailing space matches its trimmed form.
    /// </summary>
    public sealed class RequestForm
    {
        readonly Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        public static async Task<RequestForm> ReadAsync(HttpRequest request)
        {
            var form = new RequestForm();
            if (!request.HasFormContentType)
                return form;
            var collection = await request.ReadFormAsync();
            foreach (var pair in collection)
            {
                string name = pair.Key.Trim();
                List<string> values;
                if (!form.fields.TryGetValue(name, out values))
                    form.fields[name] = values = new List<string>();
                values.AddRange(pair.Value.Select(v => v ?? ""));
            }
            foreach (var file in collection.Files)
            {
                using (var stream = new MemoryStream())
                {
                    await file.CopyToAsync(stream);
                    form.files.Add(new KeyValuePair<string, byte[]>(file.Name.Trim(), stream.ToArray()));
                }
            }
            return form;
        }

        /// <summary>The first value of a field, or null when the form has no such field.</summary>
        public string this[string name]
        {
            get
            {
                List<string> values;
                return fields.TryGetValue(name.Trim(), out values) && values.Count > 0 ? values[0] : null;
            }
        }

        public IReadOnlyList<string> All(string name)
        {
            List<string> values;
            return fields.TryGetValue(name.Trim(), out values) ? values : new List<string>();
        }

        public IEnumerable<string> Names
        {
            get { return fields.Keys; }
        }

        /// <summary>The file parts with this name, in the order sent.</summary>
        public List<byte[]> Files(string name)
        {
            return files.Where(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase)).Select(f => f.Value).ToList();
        }

        /// <summary>The numbered photo parts Photo1..PhotoN, in number order.</summary>
        public List<byte[]> NumberedPhotos()
        {
            var photos = new List<KeyValuePair<int, byte[]>>();
            foreach (var file in files)
            {
                int number;
                if (file.Key.StartsWith("Photo", StringComparison.OrdinalIgnoreCase) && int.TryParse(file.Key.Substring(5), out number))
                    photos.Add(new KeyValuePair<int, byte[]>(number, file.Value));
            }
            return photos.OrderBy(p => p.Key).Select(p => p.Value).ToList();
        }
    }
}
