// Stand-in for the app's backend web services: the documents the backend renders as PDF (an
// order's summary, a clinical information sheet), written as plain text pages in the standard
// Helvetica font, which every PDF reader has.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace belroRel.Server
{
    public static class PdfText
    {
        const int LinesPerPage = 48;
        const int MaxLineLength = 90;

        /// <summary>A PDF of US Letter pages holding the title and the lines, wrapped and paged.</summary>
        public static byte[] Write(string title, IEnumerable<string> lines)
        {
            var wrapped = new List<string>();
            foreach (string line in lines)
                wrapped.AddRange(Wrap(line ?? ""));
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(1, wrapped.Count); i += LinesPerPage)
                pages.Add(wrapped.Skip(i).Take(LinesPerPage).ToList());

            // Objects: 1 catalog, 2 page tree, 3 regular font, 4 bold font, then a page and its
            // content stream for each page.
            var objects = new List<string>();
            var kids = string.Join(" ", pages.Select((p, i) => (5 + 2 * i).ToString(CultureInfo.InvariantCulture) + " 0 R"));
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder();
                content.Append("BT /F2 14 Tf 54 740 Td (").Append(Escape(title)).Append(") Tj ET\n");
                content.Append("BT /F1 10 Tf 54 716 Td 13 TL\n");
                foreach (string line in pages[i])
                    content.Append("(").Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET\n");
                content.Append("BT /F1 8 Tf 54 36 Td (Page ").Append(i + 1).Append(" of ").Append(pages.Count).Append(") Tj ET\n");
                string stream = content.ToString();
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents "
                    + (6 + 2 * i).ToString(CultureInfo.InvariantCulture) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(stream) + " >>\nstream\n" + stream + "endstream");
            }

            using (var output = new MemoryStream())
            {
                var offsets = new List<long>();
                WriteText(output, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(output.Position);
                    WriteText(output, (i + 1).ToString(CultureInfo.InvariantCulture) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = output.Position;
                var table = new StringBuilder();
                table.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
                foreach (long offset in offsets)
                    table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
                table.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
                WriteText(output, table.ToString());
                return output.ToArray();
            }
        }

        static readonly Encoding Latin1 = Encoding.Latin1;

        static void WriteText(Stream stream, string text)
        {
            var bytes = Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static IEnumerable<string> Wrap(string line)
        {
            if (line.Length <= MaxLineLength)
            {
                yield return line;
                yield break;
            }
            var current = new StringBuilder();
            foreach (string word in line.Split(' '))
            {
                if (current.Length > 0 && current.Length + 1 + word.Length > MaxLineLength)
                {
                    yield return current.ToString();
                    current.Clear().Append("    ");
                }
                if (current.Length > 0 && current.ToString().Trim().Length > 0)
                    current.Append(' ');
                current.Append(word);
            }
            if (current.Length > 0)
                yield return current.ToString();
        }

        static string Escape(string text)
        {
            var builder = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                    builder.Append('\\').Append(c);
                else if (c < 32)
                    builder.Append(' ');
                else if (c > 255)
                    builder.Append('?');
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
