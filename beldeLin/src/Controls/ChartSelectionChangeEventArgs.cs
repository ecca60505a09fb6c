/*
 * Carries the selected series label, point index and that point's X and Y values to listeners.
 */
using System;

namespace beldeLin.Controls
{ 
  public class ChartSelectionChangeEventArgs : EventArgs
  {
    public string SelectedSeriesLabel;
    public int SelectedDataPointIndex;
    public double YValue;
    public IComparable XValue;
  }
}
