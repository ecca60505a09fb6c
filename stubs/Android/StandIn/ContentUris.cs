// Stand-in plumbing (no public Android API): what file a content URI stands for. The app's
// FileProvider URIs (content://<authority>/<root name>/<path>) map through the roots of the
// app's FileProvider paths resource (Resources/xml/*.xml whose root element is <paths>); file
// URIs and plain paths are the file itself. Other stand-ins (the document scanner's
// FileChooserUtils) resolve URIs through ResolveFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AndroidStandIn
{
    public static class ContentUris
    {
        // The file a URI stands for, or null when it stands for none.
        public static string ResolveFile(Android.Net.Uri uri)
        {
            if (uri == null)
            {
                return null;
            }
            string scheme = uri.Scheme;
            if (scheme == null || scheme == "file")
            {
                return uri.Path;
            }
            if (scheme != "content")
            {
                return null;
            }
            IList<string> segments = uri.PathSegments;
            if (segments.Count == 0)
            {
                return null;
            }
            string rootName = segments[0];
            foreach (Root root in Roots())
            {
                if (root.Name == rootName)
                {
                    return Path.Combine(new[] { root.Directory }.Concat(segments.Skip(1)).ToArray());
                }
            }
            return null;
        }

        // The FileProvider URI of a file, through the root that holds it (the deepest one).
        internal static Android.Net.Uri ForFile(string authority, string path)
        {
            string full = Path.GetFullPath(path);
            Root best = null;
            foreach (Root root in Roots())
            {
                string directory = root.Directory.TrimEnd('/');
                if ((full == directory || full.StartsWith(directory + "/", StringComparison.Ordinal)) && (best == null || directory.Length > best.Directory.TrimEnd('/').Length))
                {
                    best = root;
                }
            }
            if (best == null)
            {
                throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + full);
            }
            string relative = full.Substring(best.Directory.TrimEnd('/').Length).TrimStart('/');
            string encoded = string.Join("/", relative.Split('/').Select(Uri.EscapeDataString));
            return Android.Net.Uri.Parse("content://" + authority + "/" + Uri.EscapeDataString(best.Name) + (encoded.Length > 0 ? "/" + encoded : string.Empty));
        }

        static IEnumerable<Root> Roots()
        {
            XDocument paths = AppResources.FindXml("paths");
            if (paths == null)
            {
                // With no <paths> resource, every file falls under one root named "root" at "/"
                // here, whereas Android's FileProvider fails when its paths metadata is missing.
                yield return new Root { Name = "root", Directory = "/" };
                yield break;
            }
            foreach (XElement element in paths.Root.Elements())
            {
                string name = (string)element.Attribute("name");
                string sub = (string)element.Attribute("path") ?? string.Empty;
                string baseDir;
                switch (element.Name.LocalName)
                {
                    case "root-path":
                        baseDir = "/";
                        break;
                    case "files-path":
                        baseDir = Phone.FilesDir;
                        break;
                    case "cache-path":
                        baseDir = Phone.CacheDir;
                        break;
                    case "external-path":
                        baseDir = Phone.ExternalDir;
                        break;
                    case "external-files-path":
                        baseDir = Path.Combine(Phone.ExternalDir, "Android", "data", AppResources.PackageName, "files");
                        break;
                    case "external-cache-path":
                        baseDir = Path.Combine(Phone.ExternalDir, "Android", "data", AppResources.PackageName, "cache");
                        break;
                    default:
                        continue;
                }
                if (name == null)
                {
                    continue;
                }
                yield return new Root { Name = name, Directory = Path.GetFullPath(Path.Combine(baseDir, sub)) };
            }
        }

        sealed class Root
        {
            public string Name;
            public string Directory;
        }
    }
}
