// Stand-in for Mono.Android's Android.Graphics.PointF, Point, Rect, RectF and Matrix: points,
// rectangles and a 3x3 affine transform (rotations and scales are what callers hand to
// Bitmap.CreateBitmap).
using System;

namespace Android.Graphics
{
    public class PointF : Java.Lang.Object
    {
        public PointF()
        {
        }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public void Set(float x, float y)
        {
            X = x;
            Y = y;
        }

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

    public class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width()
        {
            return Right - Left;
        }

        public int Height()
        {
            return Bottom - Top;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Width()
        {
            return Right - Left;
        }

        public float Height()
        {
            return Bottom - Top;
        }
    }

    public class Matrix : Java.Lang.Object
    {
        // Row-major: [a b c; d e f; 0 0 1], mapping (x, y) to (a x + b y + c, d x + e y + f).
        double a = 1, b, c, d, e = 1, f;

        public Matrix()
        {
        }

        public Matrix(Matrix src)
        {
            if (src != null)
            {
                a = src.a;
                b = src.b;
                c = src.c;
                d = src.d;
                e = src.e;
                f = src.f;
            }
        }

        public bool IsIdentity
        {
            get { return a == 1 && b == 0 && c == 0 && d == 0 && e == 1 && f == 0; }
        }

        public void Reset()
        {
            a = 1;
            b = 0;
            c = 0;
            d = 0;
            e = 1;
            f = 0;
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

        public bool PostRotate(float degrees, float px, float py)
        {
            PostTranslate(-px, -py);
            PostRotate(degrees);
            PostTranslate(px, py);
            return true;
        }

        public bool PreRotate(float degrees)
        {
            var rotation = new Matrix();
            rotation.PostRotate(degrees);
            Pre(rotation.a, rotation.b, rotation.c, rotation.d, rotation.e, rotation.f);
            return true;
        }

        public void SetRotate(float degrees)
        {
            Reset();
            PostRotate(degrees);
        }

        public bool PostScale(float sx, float sy)
        {
            Post(sx, 0, 0, 0, sy, 0);
            return true;
        }

        public bool PreScale(float sx, float sy)
        {
            Pre(sx, 0, 0, 0, sy, 0);
            return true;
        }

        public void SetScale(float sx, float sy)
        {
            Reset();
            PostScale(sx, sy);
        }

        public bool PostTranslate(float dx, float dy)
        {
            Post(1, 0, dx, 0, 1, dy);
            return true;
        }

        public bool PreTranslate(float dx, float dy)
        {
            Pre(1, 0, dx, 0, 1, dy);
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

        void Pre(double pa, double pb, double pc, double pd, double pe, double pf)
        {
            // this = this * P
            double na = a * pa + b * pd;
            double nb = a * pb + b * pe;
            double nc = a * pc + b * pf + c;
            double nd = d * pa + e * pd;
            double ne = d * pb + e * pe;
            double nf = d * pc + e * pf + f;
            a = na;
            b = nb;
            c = nc;
            d = nd;
            e = ne;
            f = nf;
        }

        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                double x = pts[i];
                double y = pts[i + 1];
                pts[i] = (float)(a * x + b * y + c);
                pts[i + 1] = (float)(d * x + e * y + f);
            }
        }
    }
}
