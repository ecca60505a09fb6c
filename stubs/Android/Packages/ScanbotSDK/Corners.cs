// Part of the stand-in for the document scanner SDK (Net.Doo.Snap.UI): how the views describe a
// page outline on the device's screen, its corners in percent of the picture.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PointF = Android.Graphics.PointF;

namespace Net.Doo.Snap.UI
{
    internal static class Corners
    {
        internal static string Describe(IList<PointF> polygon)
        {
            return string.Join(" ", polygon.Select(p => "(" + Percent(p.X) + "," + Percent(p.Y) + ")"));
        }

        private static string Percent(float value)
        {
            return ((int)System.Math.Round(value * 100)).ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}
