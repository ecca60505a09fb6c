/*
 * Wraps a Syncfusion chart in a one-cell grid and draws line series over a category X axis and a
 * fixed 0 to 100 Y axis. AddDataSeries uses the series title as its key: a new title adds a line
 * series, while a title already present only swaps that series' points. Selection on a point
 * reaches ChartSelectionChangeEvent only after RegisterEvents has hooked the chart's
 * SelectionChanged. ChartSelectionChange checks the index before copying the point's label, index
 * and X/Y values into the event.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using Syncfusion.SfChart.XForms;

namespace beldeLin.Controls
{
  public class LinearChart : Grid
  {
    public ChartTitle CTitle;
    public ChartAxisTitle XAxisTitle;
    public ChartAxisTitle YAxisTitle;
    public ChartSeriesCollection LChartSeries;
    public SfChart LChart;

    public LinearChart()
    {
      InitLinearChart();
    }

    public void InitLinearChart()
    {

      HorizontalOptions = LayoutOptions.FillAndExpand;
      VerticalOptions = LayoutOptions.FillAndExpand;

      // A single star row and column let the chart fill the whole grid.
      RowDefinitions = new RowDefinitionCollection
       {
         new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
       };

      ColumnDefinitions = new ColumnDefinitionCollection
       {
         new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
       };

      CTitle = new ChartTitle
      {
        TextColor = Color.DarkBlue
      };

      XAxisTitle = new ChartAxisTitle
      {
        TextColor = Color.DarkBlue
      };

      YAxisTitle = new ChartAxisTitle
      {
        TextColor = Color.DarkBlue
      };

      LChart = new SfChart
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Margin = 0,
        Title = CTitle,

        PrimaryAxis = new CategoryAxis
        {
          EdgeLabelsDrawingMode = EdgeLabelsDrawingMode.Fit,
          LabelPlacement = LabelPlacement.OnTicks,
          Title = XAxisTitle
        },

        SecondaryAxis = new NumericalAxis
        {
          Maximum = 100,
          Minimum = 0,
          Interval = 10,
          Title = YAxisTitle
        },

        Legend = new ChartLegend
        {
          DockPosition = LegendPlacement.Bottom,
          Orientation = ChartOrientation.Horizontal,
          ToggleSeriesVisibility = true,
          ItemMargin = new Thickness(10, 10, 0, 0),
        },

      };


      // Kept separately and given to the chart on each add; until the first AddDataSeries, the
      // chart has no series.
      LChartSeries = new ChartSeriesCollection();

      Children.Add(LChart, 0, 0);
    }

    public void AddDataSeries(
     System.Collections.ObjectModel.ObservableCollection<ChartDataModel> dataSeries,
     Color color,
     string title,
     string xBinding,
     string yBinding
     )
    {
      // When several series share a title, only the first is updated. Its colour, bindings and
      // markers stay as first created; only ItemsSource changes.
      if (LChartSeries.Where(x => x.Label == title).Count() > 0)
      {
        // Points are sorted by the date text and then by Value, highest first. Points built
        // without a date have a null date and sort ahead of all others.
        LChartSeries.First(x => x.Label == title).ItemsSource = dataSeries.OrderBy(x => x.date).ThenByDescending(y => y.Value);
        return;
      }

      LineSeries series = new LineSeries()
      {
        ItemsSource = dataSeries.OrderBy(x => x.date).ThenByDescending(y => y.Value),
        XBindingPath = xBinding,
        YBindingPath = yBinding,
        StrokeWidth = 1,
        Label = title,
        LegendIcon = ChartLegendIcon.SeriesType,
        EnableTooltip = true,
        EnableAnimation = true,
        EnableDataPointSelection = true,
        Color = color,
        DataMarker = new ChartDataMarker()
        {
          ShowMarker = true,
          ShowLabel = false,
          MarkerType = DataMarkerType.Circle,
          MarkerWidth = 15,
          MarkerHeight = 15,
          MarkerBorderColor = color,
          MarkerColor = color
        },
      };

      LChartSeries.Add(series);

      // Reassigning the same collection each time attaches it on the first call.
      LChart.Series = LChartSeries;
    }

    public event EventHandler<ChartSelectionChangeEventArgs> ChartSelectionChangeEvent;
    public string chartTitleText
    {
      set { CTitle.Text = value; }
    }

    public Color chartTitleColor
    {
      set { CTitle.TextColor = value; }
    }

    public string xAxisTitleText
    {
      set { XAxisTitle.Text = value; }
    }

    public Color xAxisTitleColor
    {
      set { XAxisTitle.TextColor = value; }
    }

    public string yAxisTitleText
    {
      set { YAxisTitle.Text = value; }
    }

    public Color yAxisTitleColor
    {
      set { YAxisTitle.TextColor = value; }
    }

    public void ChartSelectionChange(object sender, ChartSelectionEventArgs e)
    {
      // An empty series or an index outside 0..count-1 is ignored and no event is raised; for
      // example, with 3 points an index of 3 returns here.
      if (e.SelectedSeries.GetChartDataPoints().Count < 1) return;

      if (e.SelectedDataPointIndex < 0) return;
      if (e.SelectedDataPointIndex >= e.SelectedSeries.GetChartDataPoints().Count) return;

      var register = ChartSelectionChangeEvent;

      if (register != null)
      {
        // The X value is an IComparable because category points may carry text or numbers as X.
        var evt = new ChartSelectionChangeEventArgs()
        {
          SelectedSeriesLabel = e.SelectedSeries.Label,
          SelectedDataPointIndex = e.SelectedDataPointIndex,
          XValue = e.SelectedSeries.GetChartDataPoints()[e.SelectedDataPointIndex].XValue,
          YValue = e.SelectedSeries.GetChartDataPoints()[e.SelectedDataPointIndex].YValue
        };

        register(this, evt);
      }
    }

    /// <summary>
    /// Calling this twice subscribes twice and raises ChartSelectionChangeEvent twice per
    /// selection; pair it with UnRegisterEvents.
    /// </summary>
    public void RegisterEvents()
    {
      if (LChart != null)
      {
        LChart.SelectionChanged += ChartSelectionChange;
      }
    }

    public void UnRegisterEvents()
    {
      if (LChart != null)
      {
        LChart.SelectionChanged -= ChartSelectionChange;
      }
    }

  }
}
