// Stand-in for Syncfusion.SfRangeSlider.XForms (SfRangeSlider, RangeEventArgs): a ContentView that
// holds a range between Minimum and Maximum and shows it as "start – end" under the licence
// notice. Setting RangeStart or RangeEnd to a new value (kept within Minimum..Maximum) raises
// RangeChanging; DeviceSetRange plays a person dragging the two knobs. The look properties are
// only kept.
using System;

using Syncfusion.Licensing;

using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    /// <summary>
    /// Every range change, whether from the RangeStart or RangeEnd setter or from DeviceSetRange,
    /// goes through SetRange. SetRange clamps both ends (unless Minimum is above Maximum), returns
    /// when neither end changed, and otherwise updates the label and then raises RangeChanging.
    /// Values are never snapped to StepFrequency, unlike Syncfusion's slider with SnapsTo set to
    /// StepValues.
    /// </summary>
    public class SfRangeSlider : ContentView
    {
        readonly Label rangeLabel;
        double rangeStart;
        double rangeEnd;

        public SfRangeSlider()
        {
            rangeLabel = new Label();
            var layout = new StackLayout { Spacing = 0 };
            Label notice = LicenseState.CreateNotice();
            if (notice != null)
            {
                layout.Children.Add(notice);
            }
            layout.Children.Add(rangeLabel);
            Content = layout;
            ShowRangeText();
        }

        public event EventHandler<RangeEventArgs> RangeChanging;

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double RangeStart
        {
            get { return rangeStart; }
            set { SetRange(value, rangeEnd); }
        }

        public double RangeEnd
        {
            get { return rangeEnd; }
            set { SetRange(rangeStart, value); }
        }

        public double StepFrequency { get; set; }

        public bool ShowRange { get; set; }

        public bool ShowValueLabel { get; set; }

        public Orientation Orientation { get; set; }

        public SnapsTo SnapsTo { get; set; }

        public TickPlacement TickPlacement { get; set; }

        public ToolTipPlacement ToolTipPlacement { get; set; }

        public ValuePlacement ValuePlacement { get; set; }

        public Color KnobColor { get; set; }

        public Color TrackColor { get; set; }

        public Color TrackSelectionColor { get; set; }

        public double TrackThickness { get; set; }

        // Device hook: a person drags the knobs to start and end.
        public void DeviceSetRange(double start, double end)
        {
            SetRange(start, end);
        }

        void SetRange(double start, double end)
        {
            start = Clamp(start);
            end = Clamp(end);
            if (start == rangeStart && end == rangeEnd)
            {
                return;
            }
            rangeStart = start;
            rangeEnd = end;
            ShowRangeText();
            RangeChanging?.Invoke(this, new RangeEventArgs(rangeStart, rangeEnd));
        }

        double Clamp(double value)
        {
            if (Minimum > Maximum)
            {
                return value;
            }
            return Math.Max(Minimum, Math.Min(Maximum, value));
        }

        void ShowRangeText()
        {
            rangeLabel.Text = string.Format("{0} – {1}", rangeStart, rangeEnd);
        }
    }

    public class RangeEventArgs : EventArgs
    {
        internal RangeEventArgs(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; private set; }

        public double End { get; private set; }
    }

    public enum Orientation
    {
        Horizontal
    }

    public enum SnapsTo
    {
        StepValues
    }

    public enum TickPlacement
    {
        BottomRight
    }

    public enum ToolTipPlacement
    {
        TopLeft
    }

    public enum ValuePlacement
    {
        After
    }
}
