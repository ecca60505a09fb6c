// Stand-in for Mono.Android's Android.Webkit.MimeTypeMap: the MIME type of a file extension (and
// the extension in a URL), for the common document, picture and media types.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly MimeTypeMap singleton = new MimeTypeMap();

        /// <summary>
        /// Only these extensions are known in this stub; Android's map knows many more, so an
        /// extension missing here gives null where Android may give a type.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            { "pdf", "application/pdf" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "png", "image/png" },
            { "gif", "image/gif" }, { "bmp", "image/bmp" }, { "webp", "image/webp" }, { "svg", "image/svg+xml" },
            { "html", "text/html" }, { "htm", "text/html" }, { "txt", "text/plain" }, { "csv", "text/comma-separated-values" },
            { "xml", "text/xml" }, { "json", "application/json" }, { "zip", "application/zip" },
            { "doc", "application/msword" }, { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xls", "application/vnd.ms-excel" }, { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "ppt", "application/vnd.ms-powerpoint" }, { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "mp4", "video/mp4" }, { "mp3", "audio/mpeg" }, { "wav", "audio/x-wav" }, { "mov", "video/quicktime" }
        };

        MimeTypeMap()
        {
        }

        public static MimeTypeMap Singleton
        {
            get { return singleton; }
        }

        // The extension of the URL's file name, without the dot; "" when the name has characters
        // Android does not accept there.
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            int fragment = url.LastIndexOf('#');
            if (fragment > 0)
            {
                url = url.Substring(0, fragment);
            }
            int query = url.LastIndexOf('?');
            if (query > 0)
            {
                url = url.Substring(0, query);
            }
            int slash = url.LastIndexOf('/');
            string fileName = slash >= 0 ? url.Substring(slash + 1) : url;
            if (fileName.Length == 0 || !Regex.IsMatch(fileName, "^[a-zA-Z_0-9\\.\\-\\(\\)\\%]+$"))
            {
                return string.Empty;
            }
            int dot = fileName.LastIndexOf('.');
            return dot >= 0 ? fileName.Substring(dot + 1) : string.Empty;
        }

        public string GetMimeTypeFromExtension(string extension)
        {
            string type;
            return extension != null && types.TryGetValue(extension.ToLowerInvariant(), out type) ? type : null;
        }
    }
}
