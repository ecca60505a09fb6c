// Stand-in for Mono.Android's Android.Widget.TextView and Button: a view that shows text (and a
// button that takes taps). Here the text, its colour, size and typeface are kept for the device
// to read.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = string.Empty;
        float textSizePx;

        public TextView(Context context) : base(context)
        {
            textSizePx = 14 * Phone.Density;
        }

        /// <summary>
        /// The attribute set is ignored here, while Android's TextView reads the text, size, colour
        /// and other settings from it.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public virtual string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                RequestLayout();
            }
        }

        public string Hint { get; set; }

        public Color CurrentTextColor { get; private set; } = Color.Black;

        // The text size in pixels; setting it takes scaled pixels (sp), as Android does.
        public float TextSize
        {
            get { return textSizePx; }
            set { SetTextSize(ComplexUnitType.Sp, value); }
        }

        public Typeface Typeface { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            textSizePx = TypedValue.ApplyDimension(unit, size, new DisplayMetrics());
            RequestLayout();
        }

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            string shown = string.IsNullOrEmpty(text) ? Hint ?? string.Empty : text;
            // Android measures glyphs with the typeface and wraps at word breaks. Here each
            // character is 0.55 of the text size wide, a line is 1.3 of it high, and Typeface is
            // ignored. At 42 px, a 10-character paragraph is 231 px wide; with 200 px available
            // that is ceil(1.155) = 2 lines, so 110 px high and 200 px wide.
            float charWidth = textSizePx * 0.55f;
            float lineHeight = textSizePx * 1.3f;
            int lines = 0;
            float widest = 0;
            foreach (string paragraph in shown.Split('\n'))
            {
                float paragraphWidth = paragraph.Length * charWidth;
                int paragraphLines = availableWidth > 0 ? Math.Max(1, (int)Math.Ceiling(paragraphWidth / availableWidth)) : 1;
                lines += paragraphLines;
                widest = Math.Max(widest, Math.Min(paragraphWidth, availableWidth > 0 ? availableWidth : paragraphWidth));
            }
            lines = Math.Min(lines, MaxLines);
            width = (int)Math.Ceiling(widest);
            height = (int)Math.Ceiling(lines * lineHeight);
        }

        public override string DeviceDescription()
        {
            if (!string.IsNullOrEmpty(text))
            {
                return "text \"" + DeviceText.OneLine(text) + "\"";
            }
            return string.IsNullOrEmpty(Hint) ? null : "text (hint \"" + DeviceText.OneLine(Hint) + "\")";
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
            SetPadding(Dp(16), Dp(12), Dp(16), Dp(12));
            SetMinimumHeight(Dp(48));
        }

        public Button(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public override string DeviceDescription()
        {
            return "button \"" + DeviceText.OneLine(Text) + "\"";
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Clickable = true;
            SetMinimumHeight(Dp(48));
        }

        public override string DeviceDescription()
        {
            return "edit \"" + DeviceText.OneLine(Text) + "\"" + (string.IsNullOrEmpty(Hint) ? string.Empty : " (hint \"" + DeviceText.OneLine(Hint) + "\")");
        }
    }
}

namespace AndroidStandIn
{
    // Text as the device prints it: on one line, newlines shown as \n.
    public static class DeviceText
    {
        public static string OneLine(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n");
        }
    }
}
