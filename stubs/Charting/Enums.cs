// Stand-in for the enums of System.Windows.Forms.DataVisualization.Charting that the application names.
namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AxisType { Primary, Secondary }

    public enum ChartValueType { Auto, Double, DateTime, Time }

    /// <summary>
    /// Holds only Line, while the library defines many chart types.
    /// </summary>
    public enum SeriesChartType { Line }

    public enum ChartColorPalette { None, Pastel }

    public enum DateTimeIntervalType { Auto, Seconds, Minutes, Hours, Days }

    public enum Docking { Top, Right, Bottom, Left }

    public enum ChartElementType
    {
        Nothing, PlottingArea, DataPoint, Axis, LegendArea, LegendHeader, LegendItem, LegendTitle,
        ScrollBarLargeDecrement, ScrollBarLargeIncrement, ScrollBarSmallDecrement, ScrollBarSmallIncrement,
        ScrollBarThumbTracker, ScrollBarZoomReset
    }
}
