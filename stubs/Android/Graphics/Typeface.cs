// Stand-in for Mono.Android's Android.Graphics.Typeface and TypefaceStyle: a font face. Here a
// typeface is its name and style; a font asset the app does not carry gives the default face
// instead of failing.
namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);

        Typeface(string name, TypefaceStyle style)
        {
            Name = name;
            Style = style;
        }

        internal string Name { get; private set; }

        public TypefaceStyle Style { get; private set; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            if (mgr == null || path == null || !mgr.Exists(path))
            {
                Android.Util.Log.Warn("Typeface", "Font asset not found " + path + "; using the default typeface");
                return Default;
            }
            return new Typeface(path, TypefaceStyle.Normal);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
