// Stand-in for Mono.Android's Android.Graphics.Color: an ARGB colour, with the named colours and
// the int conversions Android code uses.
using System;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = a << 24 | r << 16 | g << 8 | b;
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

        public static Color DarkGray
        {
            get { return new Color(unchecked((int)0xff444444)); }
        }

        public static Color LightGray
        {
            get { return new Color(unchecked((int)0xffcccccc)); }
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

        public override string ToString()
        {
            return "#" + unchecked((uint)argb).ToString("X8");
        }
    }
}
