// Stand-in for Mono.Android's Android.Net.Uri: an immutable URI reference, parsed as Android
// does (scheme, authority, path, query, fragment; the decoded path and its segments), including
// opaque URIs such as tel: and mailto: and plain relative paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable, IComparable<Uri>
    {
        public static readonly Uri Empty = new StringUri(string.Empty);

        public abstract string Scheme { get; }

        public abstract string EncodedSchemeSpecificPart { get; }

        public abstract string EncodedAuthority { get; }

        public abstract string EncodedPath { get; }

        public abstract string EncodedQuery { get; }

        public abstract string EncodedFragment { get; }

        public string SchemeSpecificPart
        {
            get { return Decode(EncodedSchemeSpecificPart); }
        }

        public string Authority
        {
            get { return Decode(EncodedAuthority); }
        }

        public string Host
        {
            get
            {
                string authority = EncodedAuthority;
                if (authority == null)
                {
                    return null;
                }
                int at = authority.LastIndexOf('@');
                string hostPort = at >= 0 ? authority.Substring(at + 1) : authority;
                int colon = hostPort.LastIndexOf(':');
                return Decode(colon >= 0 ? hostPort.Substring(0, colon) : hostPort);
            }
        }

        public int Port
        {
            get
            {
                string authority = EncodedAuthority;
                if (authority == null)
                {
                    return -1;
                }
                int colon = authority.LastIndexOf(':');
                int port;
                return colon >= 0 && int.TryParse(authority.Substring(colon + 1), out port) ? port : -1;
            }
        }

        public string Path
        {
            get { return Decode(EncodedPath); }
        }

        public string Query
        {
            get { return Decode(EncodedQuery); }
        }

        public string Fragment
        {
            get { return Decode(EncodedFragment); }
        }

        public IList<string> PathSegments
        {
            get
            {
                string path = EncodedPath;
                if (path == null)
                {
                    return new List<string>();
                }
                return path.Split('/').Where(s => s.Length > 0).Select(Decode).ToList();
            }
        }

        public string LastPathSegment
        {
            get
            {
                IList<string> segments = PathSegments;
                return segments.Count == 0 ? null : segments[segments.Count - 1];
            }
        }

        public bool IsAbsolute
        {
            get { return Scheme != null; }
        }

        public bool IsRelative
        {
            get { return Scheme == null; }
        }

        public bool IsOpaque
        {
            get { return Scheme != null && !EncodedSchemeSpecificPart.StartsWith("/", StringComparison.Ordinal); }
        }

        public bool IsHierarchical
        {
            get { return !IsOpaque; }
        }

        public ICollection<string> QueryParameterNames
        {
            get
            {
                var names = new List<string>();
                foreach (string pair in QueryPairs())
                {
                    int equals = pair.IndexOf('=');
                    string name = Decode(equals >= 0 ? pair.Substring(0, equals) : pair);
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
                return names;
            }
        }

        public string GetQueryParameter(string key)
        {
            foreach (string pair in QueryPairs())
            {
                int equals = pair.IndexOf('=');
                string name = Decode(equals >= 0 ? pair.Substring(0, equals) : pair);
                if (name == key)
                {
                    return equals >= 0 ? Decode(pair.Substring(equals + 1).Replace('+', ' ')) : string.Empty;
                }
            }
            return null;
        }

        IEnumerable<string> QueryPairs()
        {
            string query = EncodedQuery;
            return query == null ? Enumerable.Empty<string>() : query.Split('&').Where(p => p.Length > 0);
        }

        public int CompareTo(Uri other)
        {
            return string.CompareOrdinal(ToString(), other == null ? null : other.ToString());
        }

        public override bool Equals(object obj)
        {
            var other = obj as Uri;
            return other != null && other.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static Uri Parse(string uriString)
        {
            if (uriString == null)
            {
                throw new ArgumentNullException(nameof(uriString));
            }
            return new StringUri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            return new StringUri("file://" + Encode(file.AbsolutePath, "/"));
        }

        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            string text = scheme + ":" + Encode(ssp, "@:/") + (fragment == null ? string.Empty : "#" + Encode(fragment));
            return new StringUri(text);
        }

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
        {
            string text = baseUri.ToString();
            return new StringUri(text.TrimEnd('/') + "/" + Encode(pathSegment));
        }

        public static string Encode(string s)
        {
            return Encode(s, null);
        }

        // Percent-encodes everything but letters, digits, "_-!.~'()*" and the allowed characters.
        public static string Encode(string s, string allow)
        {
            if (s == null)
            {
                return null;
            }
            var builder = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (b < 128 && (char.IsLetterOrDigit(c) || "_-!.~'()*".IndexOf(c) >= 0 || (allow != null && allow.IndexOf(c) >= 0)))
                {
                    builder.Append(c);
                }
                else
                {
                    builder.Append('%').Append(b.ToString("X2"));
                }
            }
            return builder.ToString();
        }

        public static string Decode(string s)
        {
            if (s == null)
            {
                return null;
            }
            try
            {
                return System.Uri.UnescapeDataString(s);
            }
            catch (Exception)
            {
                return s;
            }
        }

        sealed class StringUri : Uri
        {
            readonly string text;
            readonly string scheme;
            readonly string ssp;
            readonly string authority;
            readonly string path;
            readonly string query;
            readonly string fragment;

            public StringUri(string text)
            {
                this.text = text;
                int hash = text.IndexOf('#');
                string beforeFragment = hash >= 0 ? text.Substring(0, hash) : text;
                fragment = hash >= 0 ? text.Substring(hash + 1) : null;

                int colon = beforeFragment.IndexOf(':');
                int firstSpecial = beforeFragment.IndexOfAny(new[] { '/', '?', '#' });
                string rest = beforeFragment;
                if (colon > 0 && (firstSpecial < 0 || colon < firstSpecial))
                {
                    scheme = beforeFragment.Substring(0, colon);
                    rest = beforeFragment.Substring(colon + 1);
                }
                ssp = rest;

                if (scheme != null && !rest.StartsWith("/", StringComparison.Ordinal))
                {
                    // Opaque (tel:, mailto:): no authority, path or query.
                    return;
                }

                int questionMark = rest.IndexOf('?');
                string hierarchical = questionMark >= 0 ? rest.Substring(0, questionMark) : rest;
                query = questionMark >= 0 ? rest.Substring(questionMark + 1) : null;
                if (hierarchical.StartsWith("//", StringComparison.Ordinal))
                {
                    int slash = hierarchical.IndexOf('/', 2);
                    authority = slash >= 0 ? hierarchical.Substring(2, slash - 2) : hierarchical.Substring(2);
                    path = slash >= 0 ? hierarchical.Substring(slash) : string.Empty;
                }
                else
                {
                    path = hierarchical;
                }
            }

            public override string Scheme
            {
                get { return scheme; }
            }

            public override string EncodedSchemeSpecificPart
            {
                get { return ssp; }
            }

            public override string EncodedAuthority
            {
                get { return authority; }
            }

            public override string EncodedPath
            {
                get { return path; }
            }

            public override string EncodedQuery
            {
                get { return query; }
            }

            public override string EncodedFragment
            {
                get { return fragment; }
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
