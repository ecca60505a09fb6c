// Stand-in for Mono.Android's Android.Content.ClipData: a clip of text, as a drag carries.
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

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, new[] { "text/plain" }, new Item(text));
        }

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; private set; }
        }
    }
}
