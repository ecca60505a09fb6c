using System;
using System.Collections.Generic;
using System.IO;

namespace beldeLin.Languages
{
    /// <summary>
    /// Internationalization.
    /// </summary>
    public static class Internationalization
    {
        /// <summary>
        /// The dictionary is a single static table shared by the whole app. It stays null until one
        /// of the load methods runs.
        /// </summary>
        private static Dictionary<string, string> dictionary;
        /// <summary>
        /// Loads the dictionary.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="withOverwrite">If set to <c>true</c> with overwrite.</param>
        public static void LoadDictionary(Stream stream, bool withOverwrite = false)
        {
            // The dictionary is created only when empty, so further calls add to the existing
            // entries instead of replacing them.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, string>();
            }
            string KeySTr = string.Empty;
            // Disposing the StreamReader also closes the stream that was passed in, so the caller
            // cannot read that stream again afterwards.
            using (StreamReader SR = new StreamReader(stream))
            {
                while (!SR.EndOfStream)
                {
                    // The split stops at the first colon, so a value may itself contain colons.
                    // For example, "a: b:c" gives the key "a" and the value "b:c".
                    string[] line = SR.ReadLine().Split(new char[] { ':' }, 2);
                    // Lines without any colon, including blank lines, are skipped.
                    if (line.Length < 2)
                    {
                        continue;
                    }
                    KeySTr = line[0].Trim();
                    // When a key appears more than once, the first value is kept unless
                    // withOverwrite is true, in which case the last one wins.
                    if (!dictionary.ContainsKey(KeySTr))
                    {
                        dictionary.Add(line[0].Trim(), line[1].Trim());
                    }
                    else
                    {
                        if (withOverwrite)
                        {
                            dictionary.Remove(KeySTr);
                            dictionary.Add(line[0].Trim(), line[1].Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the dictionary.
        /// </summary>
        /// <param name="streamReader">Stream reader.</param>
        public static void LoadDictionary(StreamReader streamReader)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, string>();
            }
            while (!streamReader.EndOfStream)
            {
                // Each line is split at its first colon, just as in the Stream overload. This
                // overload does not dispose the reader, so the caller keeps ownership of it.
                string[] line = streamReader.ReadLine().Split(new char[] { ':' }, 2);
                if (line.Length < 2)
                {
                    continue;
                }
                // Unlike the Stream overload, a key that is already present makes Add throw, and
                // the rest of the reader is left unread.
                dictionary.Add(line[0].Trim(), line[1].Trim());
            }
        }

        /// <summary>
        /// Translates the specified key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Translate(this string key)
        {
            try
            {
                // Colons are replaced by spaces before lookup, because a loaded key cannot contain
                // a colon: it ends at the first one.
                key = key.Replace(':', ' ');
                // When no entry matches, the key is returned as it is. A literal backslash-n in
                // the text becomes a real newline, and a backslash-t becomes three spaces.
                return (dictionary.ContainsKey(key) ? dictionary[key] : key).Replace("\\n", Environment.NewLine).Replace("\\t", "   ");
            }
            catch (Exception)
            {
                // Any exception gives an empty string, including a null key or a call made before
                // any dictionary is loaded.
                return "";
            }
        }

        /// <summary>
        /// Separates a comma separated string on new lines.
        /// </summary>
        /// <returns>The separate on new lines.</returns>
        /// <param name="Str">String.</param>
        public static string SeparateOnNewLines(this string Str)
        {
            // ", " is turned into "," first so that no leading spaces remain. For example, "a,
            // b,c" gives a, b and c on separate lines.
            Str = Str.Replace(", ", ",").Replace(",", Environment.NewLine);
            return Str;
        }

        /// <summary>
        /// Reload the specified stream.
        /// Reloads the dictionary.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public static void Reload(Stream stream)
        {
            // The dictionary is discarded first so that the reload starts from an empty table and
            // only the new stream's entries are kept.
            dictionary = null;
            LoadDictionary(stream);
        }

        /// <summary>
        /// Ons the search type.
        /// </summary>
        /// <returns>The search type.</returns>
        /// <param name="key">Key.</param>
        /// <param name="onOrders">On orders.</param>
        /// <param name="onQuickTracks">On quick tracks.</param>
        /// <param name="onRequests">On requests.</param>
        /// <typeparam name="T"></typeparam>
        public static T OnSearchType<T>(this SearchType key, T onOrders, T onQuickTracks, T onRequests)
        {
            // Any SearchType value other than the three listed returns onOrders.
            switch(key){
                case SearchType.Orders:
                    return onOrders;
                case SearchType.QuickTracks:
                    return onQuickTracks;
                case SearchType.Requests:
                    return onRequests;
                default:
                    return onOrders;
            }
        }

        /// <summary>
        /// Any value other than QUATALIX or NPWT falls back to onQUATALIX.
        /// </summary>
        public static T OnQuickTrackType<T>(this QuickTrackType key, T onQUATALIX, T onNPWT)
        {
            switch (key)
            {
                case QuickTrackType.QUATALIX:
                    return onQUATALIX;
                case QuickTrackType.NPWT:
                    return onNPWT;
            };
            return onQUATALIX;
        }
    }
}
