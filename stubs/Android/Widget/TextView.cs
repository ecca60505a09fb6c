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

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.String(text); }
            set { Text = value == null ? null : value.ToString(); }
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

        public GravityFlags Gravity { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public void SetText(string value, BufferType type)
        {
            Text = value;
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            textSizePx = TypedValue.ApplyDimension(unit, size, new DisplayMetrics());
            RequestLayout();
        }

        public void SetTypeface(Typeface tf)
        {
            Typeface = tf;
        }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }

        public void SetSingleLine(bool singleLine)
        {
            MaxLines = singleLine ? 1 : int.MaxValue;
        }

        public void SetMaxLines(int maxLines)
        {
            MaxLines = maxLines;
        }

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            string shown = string.IsNullOrEmpty(text) ? Hint ?? string.Empty : text;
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

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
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
            Focusable = true;
            SetMinimumHeight(Dp(48));
        }

        public EditText(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public override string DeviceDescription()
        {
            return "edit \"" + DeviceText.OneLine(Text) + "\"" + (string.IsNullOrEmpty(Hint) ? string.Empty : " (hint \"" + DeviceText.OneLine(Hint) + "\")");
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
        Start = 8388611,
        End = 8388613,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119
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
