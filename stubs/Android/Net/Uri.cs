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
        public abstract string Scheme { get; }

        public abstract string EncodedPath { get; }

        public string Path
        {
            get { return Decode(EncodedPath); }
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
                // Gives a fresh list that can be changed, while Android's path segments list is
                // read-only.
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

        public int CompareTo(Uri other)
        {
            // A null other compares as smaller here, so this Uri sorts after it; Android's
            // compareTo calls toString on it and throws.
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
                // Android takes everything before the first colon as the scheme, even when a '/',
                // '?' or '#' comes first or the colon is the first character. This stub then gives
                // no scheme, so "a/b:c" is a relative path here but has scheme "a/b" on Android.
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

            public override string EncodedPath
            {
                get { return path; }
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
