// Stand-in for Mono.Android's printing (Android.Print.PrintManager, PrintDocumentAdapter and its
// LayoutResultCallback and WriteResultCallback, PrintAttributes, PrintDocumentInfo, PageRange,
// PrintJob): the app hands a document adapter to the print framework, which asks it for its
// layout and then for its pages. Here the framework runs the adapter on the main thread as
// Android does (OnStart, OnLayout, OnWrite into a file, OnFinish), writing into a new file in
// <data>/printed, and then tells the device what was printed.
using System;
using System.IO;
using Android.OS;
using AndroidStandIn;

namespace Android.Print
{
    public class PrintAttributes : Java.Lang.Object
    {
        /// <summary>
        /// PrintAttributes here holds only the media size, while Android's also carries resolution,
        /// minimum margins and color mode, so those getters are absent in this stub.
        /// </summary>
        public MediaSize Size { get; private set; }

        public sealed class MediaSize : Java.Lang.Object
        {
            public static readonly MediaSize NaLetter = new MediaSize("NA_LETTER", 8500, 11000);

            MediaSize(string id, int widthMils, int heightMils)
            {
                Id = id;
                WidthMils = widthMils;
                HeightMils = heightMils;
            }

            public string Id { get; private set; }

            public int WidthMils { get; private set; }

            public int HeightMils { get; private set; }
        }

        public sealed class Builder : Java.Lang.Object
        {
            readonly PrintAttributes attributes = new PrintAttributes();

            public Builder SetMediaSize(MediaSize mediaSize)
            {
                attributes.Size = mediaSize;
                return this;
            }

            public PrintAttributes Build()
            {
                return attributes;
            }
        }
    }

    public enum PrintContentType
    {
        Document = 0
    }

    public sealed class PrintDocumentInfo : Java.Lang.Object
    {
        public const int ContentTypeUnknown = -1;

        PrintDocumentInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int ContentType { get; private set; } = ContentTypeUnknown;

        public sealed class Builder : Java.Lang.Object
        {
            readonly PrintDocumentInfo info;

            public Builder(string name)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new Java.Lang.IllegalArgumentException("name cannot be empty");
                }
                info = new PrintDocumentInfo(name);
            }

            public Builder SetContentType(PrintContentType type)
            {
                info.ContentType = (int)type;
                return this;
            }

            public PrintDocumentInfo Build()
            {
                return info;
            }
        }
    }

    public sealed class PageRange : Java.Lang.Object
    {
        public static readonly PageRange AllPages = new PageRange(0, int.MaxValue);

        public PageRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; private set; }

        public int End { get; private set; }
    }

    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public virtual void OnStart()
        {
        }

        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);

        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        public virtual void OnFinish()
        {
        }

        /// <summary>
        /// This stub's LayoutResultCallback has no OnLayoutFailed, unlike Android's, so an adapter
        /// can end its layout only as finished or cancelled here.
        /// </summary>
        public abstract class LayoutResultCallback : Java.Lang.Object
        {
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed)
            {
            }

            public virtual void OnLayoutCancelled()
            {
            }
        }

        /// <summary>
        /// Only OnWriteFinished exists in this stub, while Android's WriteResultCallback also has
        /// onWriteFailed and onWriteCancelled, so a print job here cannot fail at the write step.
        /// </summary>
        public abstract class WriteResultCallback : Java.Lang.Object
        {
            public virtual void OnWriteFinished(PageRange[] pages)
            {
            }
        }
    }

    public class PrintJob : Java.Lang.Object
    {
        internal PrintJob(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public bool IsCompleted { get; internal set; }

        public bool IsFailed { get; internal set; }
    }

    public class PrintManager : Java.Lang.Object
    {
        static PrintManager instance;

        internal static PrintManager Instance
        {
            get { return instance ?? (instance = new PrintManager()); }
        }

        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            if (string.IsNullOrEmpty(printJobName) || documentAdapter == null)
            {
                throw new Java.Lang.IllegalArgumentException("printJobName and documentAdapter cannot be empty");
            }
            var job = new PrintJob(printJobName);
            new Run(job, documentAdapter, attributes ?? new PrintAttributes.Builder().SetMediaSize(PrintAttributes.MediaSize.NaLetter).Build()).Begin();
            return job;
        }

        // One print job going through the adapter's steps, each on the main thread.
        sealed class Run
        {
            readonly PrintJob job;
            readonly PrintDocumentAdapter adapter;
            readonly PrintAttributes attributes;
            readonly CancellationSignal signal = new CancellationSignal();
            string file;
            FileStream stream;

            public Run(PrintJob job, PrintDocumentAdapter adapter, PrintAttributes attributes)
            {
                this.job = job;
                this.adapter = adapter;
                this.attributes = attributes;
            }

            public void Begin()
            {
                Post(() =>
                {
                    adapter.OnStart();
                    adapter.OnLayout(null, attributes, signal, new Layout(this), new Bundle());
                });
            }

            void LayoutFinished(PrintDocumentInfo info)
            {
                Post(() =>
                {
                    string folder = Path.Combine(Phone.DataDir, "printed");
                    Directory.CreateDirectory(folder);
                    string name = info == null ? job.Name : info.Name;
                    file = UniqueFile(folder, name);
                    stream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite);
                    // Android's framework may ask the adapter for only some pages; this stub
                    // always asks for PageRange.AllPages, so it never asks for a selection of
                    // pages.
                    adapter.OnWrite(new[] { PageRange.AllPages }, new ParcelFileDescriptor(stream), signal, new Write(this));
                });
            }

            void WriteFinished()
            {
                Post(() =>
                {
                    try
                    {
                        stream?.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    long length = File.Exists(file) ? new FileInfo(file).Length : 0;
                    adapter.OnFinish();
                    job.IsCompleted = true;
                    DeviceOutbox.Add("print job '" + job.Name + "': " + length + " bytes written to " + file);
                });
            }

            void Failed(string step, string error)
            {
                Post(() =>
                {
                    stream?.Dispose();
                    adapter.OnFinish();
                    job.IsFailed = true;
                    DeviceOutbox.Add("print job '" + job.Name + "' failed at " + step + ": " + (error ?? "no reason given"));
                });
            }

            static string UniqueFile(string folder, string name)
            {
                string safe = string.Join("_", (name ?? "document").Split(Path.GetInvalidFileNameChars()));
                string stem = Path.GetFileNameWithoutExtension(safe);
                string extension = Path.GetExtension(safe);
                if (extension.Length == 0)
                {
                    extension = ".pdf";
                }
                string path = Path.Combine(folder, stem + extension);
                for (int i = 2; File.Exists(path); i++)
                {
                    path = Path.Combine(folder, stem + "-" + i + extension);
                }
                return path;
            }

            static void Post(Action action)
            {
                MainLoop loop = MainLoop.Current;
                if (loop == null)
                {
                    return;
                }
                loop.Post(action);
            }

            sealed class Layout : PrintDocumentAdapter.LayoutResultCallback
            {
                readonly Run run;

                public Layout(Run run)
                {
                    this.run = run;
                }

                public override void OnLayoutFinished(PrintDocumentInfo info, bool changed)
                {
                    run.LayoutFinished(info);
                }

                public override void OnLayoutCancelled()
                {
                    run.Failed("layout", "cancelled");
                }
            }

            sealed class Write : PrintDocumentAdapter.WriteResultCallback
            {
                readonly Run run;

                public Write(Run run)
                {
                    this.run = run;
                }

                public override void OnWriteFinished(PageRange[] pages)
                {
                    run.WriteFinished();
                }
            }
        }
    }
}
