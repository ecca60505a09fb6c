/*
 * Holds one chart data point, and each constructor fills a different subset of the properties so
 * one type can feed several kinds of series. Properties a constructor does not set keep their
 * defaults: zero for numbers and null for Name and date.
 */
using System;

using Xamarin.Forms;

namespace beldeLin.Controls
{
  public class ChartDataModel
  {
    public string Name { get; set; }
    public string date { get; set; }
    public double Value { get; set; }
    public double Value1 { get; set; }
    public double Size { get; set; }
    public double High { get; set; }
    public double Low { get; set; }

    public ChartDataModel(string name, double value)
    {
      Name = name;
      Value = value;
    }

    public ChartDataModel(string name, double value, double size)
    {
      Name = name;
      Value = value;
      Size = size;
    }

    /// <summary>
    /// The first argument goes into Value1 and the second into Value, the reverse of the parameter
    /// order.
    /// </summary>
    public ChartDataModel(double value, double value1, double size)
    {
      Value1 = value;
      Value = value1;
      Size = size;
    }
    //Constructor OHLC chart
    public ChartDataModel(string name, double high, double low, double open, double close)
    {
      Name = name;
      High = high;
      Low = low;
      // Open is stored in Value and close in Size, so a series showing these points binds to those
      // property names.
      Value = open;
      Size = close;
    }
    //Constructor OHLC chart

    public ChartDataModel(DateTime Date, double high, double low, double open, double close)
    {
      // The date is kept as month/day/year text, so sorting it as a string compares the month
      // before the year.
      date = Date.ToString("MM/dd/yyyy");
      High = high;
      Low = low;
      Value = open;
      Size = close;
    }

    public ChartDataModel(double value, double size)
    {
      Value = value;
      Size = size;
    }

    public ChartDataModel(DateTime dateTime, double value)
    {
      date = dateTime.ToString("MM/dd/yyyy");
      Value = value;
    }
  }
}
