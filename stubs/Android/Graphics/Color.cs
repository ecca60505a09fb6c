// Stand-in for Mono.Android's Android.Graphics.Color: an ARGB colour, with the named colours and
// the int conversions Android code uses.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = a << 24 | r << 16 | g << 8 | b;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
        }

        public byte A
        {
            get { return (byte)(argb >> 24 & 0xff); }
        }

        public byte R
        {
            get { return (byte)(argb >> 16 & 0xff); }
        }

        public byte G
        {
            get { return (byte)(argb >> 8 & 0xff); }
        }

        public byte B
        {
            get { return (byte)(argb & 0xff); }
        }

        public int ToArgb()
        {
            return argb;
        }

        public static Color Black
        {
            get { return new Color(unchecked((int)0xff000000)); }
        }

        public static Color White
        {
            get { return new Color(unchecked((int)0xffffffff)); }
        }

        public static Color Transparent
        {
            get { return new Color(0); }
        }

        public static Color Red
        {
            get { return new Color(unchecked((int)0xffff0000)); }
        }

        public static Color Green
        {
            get { return new Color(unchecked((int)0xff00ff00)); }
        }

        public static Color Blue
        {
            get { return new Color(unchecked((int)0xff0000ff)); }
        }

        public static Color Yellow
        {
            get { return new Color(unchecked((int)0xffffff00)); }
        }

        public static Color Cyan
        {
            get { return new Color(unchecked((int)0xff00ffff)); }
        }

        public static Color Magenta
        {
            get { return new Color(unchecked((int)0xffff00ff)); }
        }

        public static Color Gray
        {
            get { return new Color(unchecked((int)0xff888888)); }
        }

        public static Color DarkGray
        {
            get { return new Color(unchecked((int)0xff444444)); }
        }

        public static Color LightGray
        {
            get { return new Color(unchecked((int)0xffcccccc)); }
        }

        public static int Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha).argb;
        }

        public static int Rgb(int red, int green, int blue)
        {
            return Argb(255, red, green, blue);
        }

        public static int GetAlphaComponent(int color)
        {
            return color >> 24 & 0xff;
        }

        public static int GetRedComponent(int color)
        {
            return color >> 16 & 0xff;
        }

        public static int GetGreenComponent(int color)
        {
            return color >> 8 & 0xff;
        }

        public static int GetBlueComponent(int color)
        {
            return color & 0xff;
        }

        // "#RRGGBB" or "#AARRGGBB" (and a few colour names), as Android parses them.
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = colorString.Substring(1);
                uint value;
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return new Color(unchecked((int)(hex.Length == 6 ? 0xff000000 | value : value)));
                }
            }
            switch ((colorString ?? string.Empty).ToLowerInvariant())
            {
                case "black":
                    return Black;
                case "white":
                    return White;
                case "red":
                    return Red;
                case "green":
                    return Green;
                case "blue":
                    return Blue;
                case "yellow":
                    return Yellow;
                case "gray":
                case "grey":
                    return Gray;
                case "transparent":
                    return Transparent;
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }

        public bool Equals(Color other)
        {
            return other.argb == argb;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return argb;
        }

        public static bool operator ==(Color left, Color right)
        {
            return left.argb == right.argb;
        }

        public static bool operator !=(Color left, Color right)
        {
            return left.argb != right.argb;
        }

        public override string ToString()
        {
            return "#" + unchecked((uint)argb).ToString("X8");
        }
    }
}
