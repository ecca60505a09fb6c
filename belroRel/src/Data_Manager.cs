/*
 * Plain data holders for printable form files: a wrapper that holds a list, and one entry's name,
 * path, descriptions, version, local and service URLs, id and key, all as strings.
 */
using Syncfusion.SfPdfViewer.XForms;
using System.Collections.Generic;

namespace belroRel
{
    public class PrintableFormFilesList
    {
        /// <summary>
        /// Not initialised here, so it stays null until a caller or deserializer assigns it.
        /// </summary>
        public List<PrintableFormFile> ItemsList { get; set; }
    }

    public class PrintableFormFile
    {
        public string FileName { get; set; }
        public string FilePathName { get; set; }
        public string FileDescription { get; set; }
        public string FileDescriptionExtd { get; set; }
        public string FileVersion { get; set; }
        public string LocalURL { get; set; }
        public string ServiceURL { get; set; }
        public string Id { get; set; }
        public string Key { get; set; }
    }
}
