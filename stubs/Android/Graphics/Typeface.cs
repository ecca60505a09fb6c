// Stand-in for Mono.Android's Android.Graphics.Typeface and TypefaceStyle: a font face. Here a
// typeface is its name and style; a font asset the app does not carry gives the default face
// instead of failing.
namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static readonly Typeface SansSerif = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface Serif = new Typeface("serif", TypefaceStyle.Normal);
        public static readonly Typeface Monospace = new Typeface("monospace", TypefaceStyle.Normal);

        Typeface(string name, TypefaceStyle style)
        {
            Name = name;
            Style = style;
        }

        internal string Name { get; private set; }

        public TypefaceStyle Style { get; private set; }

        public bool IsBold
        {
            get { return (Style & TypefaceStyle.Bold) != 0; }
        }

        public bool IsItalic
        {
            get { return (Style & TypefaceStyle.Italic) != 0; }
        }

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName ?? "sans-serif", style);
        }

        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            return new Typeface(family == null ? "sans-serif" : family.Name, style);
        }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            if (mgr == null || path == null || !mgr.Exists(path))
            {
                Android.Util.Log.Warn("Typeface", "Font asset not found " + path + "; using the default typeface");
                return Default;
            }
            return new Typeface(path, TypefaceStyle.Normal);
        }

        public static Typeface CreateFromFile(string path)
        {
            return new Typeface(path, TypefaceStyle.Normal);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
