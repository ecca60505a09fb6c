// Stand-in for Mono.Android's Android.Graphics.PointF and Matrix: a point and a 3x3 affine
// transform (a rotation is what callers hand to Bitmap.CreateBitmap).
using System;

namespace Android.Graphics
{
    public class PointF : Java.Lang.Object
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public override string ToString()
        {
            return "PointF(" + X + ", " + Y + ")";
        }

        public override bool Equals(object obj)
        {
            var other = obj as PointF;
            return other != null && other.X == X && other.Y == Y;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() * 31 + Y.GetHashCode();
        }
    }

    public class Matrix : Java.Lang.Object
    {
        // Row-major: [a b c; d e f; 0 0 1], mapping (x, y) to (a x + b y + c, d x + e y + f).
        double a = 1, b, c, d, e = 1, f;

        public Matrix()
        {
        }

        public bool IsIdentity
        {
            get { return a == 1 && b == 0 && c == 0 && d == 0 && e == 1 && f == 0; }
        }

        public bool PostRotate(float degrees)
        {
            double radians = degrees * Math.PI / 180;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            // Snaps right angles so that 90-degree turns stay exact.
            cos = Math.Abs(cos) < 1e-9 ? 0 : cos;
            sin = Math.Abs(sin) < 1e-9 ? 0 : sin;
            Post(cos, -sin, 0, sin, cos, 0);
            return true;
        }

        // The linear part (no translation), for turning a picture.
        internal void GetLinear(out double m00, out double m01, out double m10, out double m11)
        {
            m00 = a;
            m01 = b;
            m10 = d;
            m11 = e;
        }

        void Post(double pa, double pb, double pc, double pd, double pe, double pf)
        {
            // this = P * this
            double na = pa * a + pb * d;
            double nb = pa * b + pb * e;
            double nc = pa * c + pb * f + pc;
            double nd = pd * a + pe * d;
            double ne = pd * b + pe * e;
            double nf = pd * c + pe * f + pf;
            a = na;
            b = nb;
            c = nc;
            d = nd;
            e = ne;
            f = nf;
        }
    }
}
