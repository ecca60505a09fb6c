// Stand-in for Mono.Android's Android.Content.ClipData: a clip of text or URIs, as a drag or a
// multiple-choice pick carries.
using System.Collections.Generic;

namespace Android.Content
{
    public class ClipData : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly List<Item> items = new List<Item>();

        public ClipData(string label, string[] mimeTypes, Item item)
        {
            Label = label;
            MimeTypes = mimeTypes;
            items.Add(item);
        }

        public string Label { get; private set; }

        internal string[] MimeTypes { get; private set; }

        public int ItemCount
        {
            get { return items.Count; }
        }

        public Item GetItemAt(int index)
        {
            return items[index];
        }

        public void AddItem(Item item)
        {
            items.Add(item);
        }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, new[] { "text/plain" }, new Item(text));
        }

        public static ClipData NewRawUri(string label, Android.Net.Uri uri)
        {
            return new ClipData(label, new[] { "text/uri-list" }, new Item(uri));
        }

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public string Text { get; private set; }

            public Android.Net.Uri Uri { get; private set; }
        }
    }
}
