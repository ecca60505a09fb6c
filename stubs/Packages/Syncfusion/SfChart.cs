// Stand-in for Syncfusion.SfChart.XForms (SfChart, its axes, legend, line series and data points):
// the chart objects hold what callers set, and SfChart shows, as Labels under the licence notice,
// its title and for each series its label and its points "x: y", read from the series'
// ItemsSource through XBindingPath/YBindingPath by reflection. A point of a series with
// EnableDataPointSelection can be tapped (or selected with DeviceSelectPoint), which raises
// SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

using Syncfusion.Licensing;

using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Refresh rebuilds the whole layout whenever the title, the series collection or any property
    /// of a series changes. The watchedSeries list records which series are hooked, so each Refresh
    /// unhooks them before hooking the current ones, and one change causes only one redraw.
    /// PrimaryAxis, SecondaryAxis and Legend are only stored and never drawn, unlike Syncfusion's
    /// SfChart, which draws its axes and legend.
    /// </summary>
    public class SfChart : ContentView
    {
        readonly StackLayout layout;
        readonly Label notice;
        readonly List<ChartSeries> watchedSeries = new List<ChartSeries>();
        ChartTitle title;
        ChartSeriesCollection series;

        public SfChart()
        {
            layout = new StackLayout { Spacing = 0 };
            notice = LicenseState.CreateNotice();
            Content = layout;
            Legend = new ChartLegend();
            Title = new ChartTitle();
            Series = new ChartSeriesCollection();
        }

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        public ChartTitle Title
        {
            get { return title; }
            set
            {
                if (title != null)
                {
                    title.PropertyChanged -= OnPartChanged;
                }
                title = value;
                if (title != null)
                {
                    title.PropertyChanged += OnPartChanged;
                }
                Refresh();
            }
        }

        public ChartSeriesCollection Series
        {
            get { return series; }
            set
            {
                if (series != null)
                {
                    series.CollectionChanged -= OnSeriesCollectionChanged;
                }
                series = value;
                if (series != null)
                {
                    series.CollectionChanged += OnSeriesCollectionChanged;
                }
                Refresh();
            }
        }

        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        public ChartLegend Legend { get; set; }

        // Device hook: a person taps point `index` of series `series` (both counted from 0).
        public void DeviceSelectPoint(int series, int index)
        {
            if (this.series == null || series < 0 || series >= this.series.Count)
            {
                return;
            }
            SelectionChanged?.Invoke(this, new ChartSelectionEventArgs(this.series[series], index));
        }

        void OnPartChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }

        void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Syncfusion's SfChart plots its series graphically; this stub lists each point as a text
        /// Label instead. Only the points of a LineSeries with EnableDataPointSelection respond to
        /// a tap here.
        /// </summary>
        void Refresh()
        {
            foreach (ChartSeries watched in watchedSeries)
            {
                watched.PropertyChanged -= OnPartChanged;
            }
            watchedSeries.Clear();

            layout.Children.Clear();
            if (notice != null)
            {
                layout.Children.Add(notice);
            }
            if (title != null && !string.IsNullOrEmpty(title.Text))
            {
                layout.Children.Add(new Label { Text = title.Text, TextColor = title.TextColor, FontAttributes = FontAttributes.Bold });
            }
            if (series == null)
            {
                return;
            }

            for (int s = 0; s < series.Count; s++)
            {
                ChartSeries one = series[s];
                one.PropertyChanged += OnPartChanged;
                watchedSeries.Add(one);

                layout.Children.Add(new Label { Text = one.Label ?? string.Empty, FontAttributes = FontAttributes.Bold });
                var line = one as LineSeries;
                bool selectable = line != null && line.EnableDataPointSelection;
                IList<ChartDataPoint> points = one.GetChartDataPoints();
                for (int p = 0; p < points.Count; p++)
                {
                    var pointLabel = new Label { Text = string.Format("{0}: {1}", points[p].XValue, points[p].YValue) };
                    if (selectable)
                    {
                        int seriesIndex = s;
                        int pointIndex = p;
                        var tap = new TapGestureRecognizer();
                        tap.Tapped += (sender, e) => DeviceSelectPoint(seriesIndex, pointIndex);
                        pointLabel.GestureRecognizers.Add(tap);
                    }
                    layout.Children.Add(pointLabel);
                }
            }
        }
    }

    public class ChartTitle : BindableObject
    {
        string text;
        Color textColor = Color.Default;

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged();
            }
        }

        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                OnPropertyChanged();
            }
        }
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }

        public Color TextColor { get; set; }
    }

    public abstract class ChartAxis
    {
        public ChartAxisTitle Title { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }

        public LabelPlacement LabelPlacement { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Interval { get; set; }
    }

    public class ChartLegend
    {
        public ChartLegend()
        {
            IsVisible = true;
        }

        public LegendPlacement DockPosition { get; set; }

        public ChartOrientation Orientation { get; set; }

        public bool ToggleSeriesVisibility { get; set; }

        public Thickness ItemMargin { get; set; }

        public bool IsVisible { get; set; }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartSeries : BindableObject
    {
        string label;
        IEnumerable itemsSource;
        string xBindingPath;
        string yBindingPath;

        public string Label
        {
            get { return label; }
            set
            {
                label = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                OnPropertyChanged();
            }
        }

        public string XBindingPath
        {
            get { return xBindingPath; }
            set
            {
                xBindingPath = value;
                OnPropertyChanged();
            }
        }

        public string YBindingPath
        {
            get { return yBindingPath; }
            set
            {
                yBindingPath = value;
                OnPropertyChanged();
            }
        }

        // The points of ItemsSource: x from the XBindingPath property, y from the YBindingPath one.
        public IList<ChartDataPoint> GetChartDataPoints()
        {
            var points = new List<ChartDataPoint>();
            if (itemsSource == null)
            {
                return points;
            }
            foreach (object item in itemsSource)
            {
                object x = ReadProperty(item, xBindingPath);
                object y = ReadProperty(item, yBindingPath);
                IComparable xValue = x as IComparable ?? (x == null ? null : x.ToString());
                double yValue = y == null ? 0 : Convert.ToDouble(y);
                points.Add(new ChartDataPoint(xValue, yValue));
            }
            return points;
        }

        static object ReadProperty(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            PropertyInfo property = item.GetType().GetRuntimeProperty(name);
            return property == null ? null : property.GetValue(item);
        }
    }

    public class LineSeries : ChartSeries
    {
        public double StrokeWidth { get; set; }

        public ChartLegendIcon LegendIcon { get; set; }

        public bool EnableTooltip { get; set; }

        public bool EnableAnimation { get; set; }

        public bool EnableDataPointSelection { get; set; }

        public Color Color { get; set; }

        public ChartDataMarker DataMarker { get; set; }
    }

    public class ChartDataMarker
    {
        public bool ShowMarker { get; set; }

        public bool ShowLabel { get; set; }

        public DataMarkerType MarkerType { get; set; }

        public double MarkerWidth { get; set; }

        public double MarkerHeight { get; set; }

        public Color MarkerBorderColor { get; set; }

        public Color MarkerColor { get; set; }
    }

    public class ChartDataPoint
    {
        internal ChartDataPoint(IComparable xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public IComparable XValue { get; private set; }

        public double YValue { get; private set; }
    }

    public class ChartSelectionEventArgs : EventArgs
    {
        internal ChartSelectionEventArgs(ChartSeries selectedSeries, int selectedDataPointIndex)
        {
            SelectedSeries = selectedSeries;
            SelectedDataPointIndex = selectedDataPointIndex;
        }

        public ChartSeries SelectedSeries { get; private set; }

        public int SelectedDataPointIndex { get; private set; }
    }

    public enum EdgeLabelsDrawingMode
    {
        Fit
    }

    public enum LabelPlacement
    {
        OnTicks
    }

    public enum LegendPlacement
    {
        Bottom
    }

    public enum ChartOrientation
    {
        Horizontal
    }

    public enum ChartLegendIcon
    {
        SeriesType
    }

    public enum DataMarkerType
    {
        Circle
    }
}
