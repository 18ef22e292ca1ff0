// Stand-in for the chart elements of System.Windows.Forms.DataVisualization.Charting (areas, axes, series, points,
// legends): they keep their values; Axis maps between values and pixels, DataPointCollection binds lists.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public abstract class ChartNamedElement
    {
        public string Name { get; set; }
    }

    public class ChartNamedElementCollection<T> : List<T> where T : ChartNamedElement
    {
        internal Chart Owner { get; set; }

        public T this[string name]
        {
            get { return FindByName(name) ?? throw new ArgumentException("No element named " + name); }
        }

        public T FindByName(string name)
        {
            return this.FirstOrDefault(e => e.Name == name);
        }

        public new void Add(T element)
        {
            base.Add(element);
            var area = element as ChartArea;
            if (area != null)
            {
                area.Owner = Owner;
            }
            Owner?.Invalidate();
        }
    }

    public class ElementPosition
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; } = 100;
        public float Height { get; set; } = 100;
    }

    public class LabelStyle
    {
        public string Format { get; set; } = "";
        public Color ForeColor { get; set; } = Color.Black;
    }

    public class Grid
    {
        public int LineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Gray;
    }

    public class Cursor
    {
        public double Position { get; set; } = double.NaN;
    }

    public class Axis
    {
        public string Name { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        /// <summary>
        /// Defaults to false here, while the library defaults it to true; the stub's Chart never
        /// reads it.
        /// </summary>
        public bool IsStartedFromZero { get; set; }
        public bool IsMarginVisible { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid();
        public Grid MinorGrid { get; } = new Grid();

        // The scale of the last layout: values ViewMinimum..ViewMaximum on pixels PixelStart..PixelEnd
        internal double ViewMinimum { get; set; }
        internal double ViewMaximum { get; set; } = 1;
        internal float PixelStart { get; set; }
        internal float PixelEnd { get; set; } = 1;

        public double PixelPositionToValue(double position)
        {
            return ViewMinimum + (position - PixelStart) / (PixelEnd - PixelStart) * (ViewMaximum - ViewMinimum);
        }

        internal float ValueToPixel(double value)
        {
            return (float)(PixelStart + (value - ViewMinimum) / (ViewMaximum - ViewMinimum) * (PixelEnd - PixelStart));
        }

        internal string FormatLabel(double value, bool isTime)
        {
            if (LabelStyle.Format.Contains("{"))
            {
                return string.Format(LabelStyle.Format, value);
            }
            return isTime ? DateTime.FromOADate(value).ToString(LabelStyle.Format) : value.ToString(LabelStyle.Format);
        }
    }

    public class ChartArea : ChartNamedElement
    {
        public ElementPosition Position { get; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.White;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Axis AxisY2 { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();

        internal Chart Owner { get; set; }

        /// <summary>
        /// Only asks for a repaint here; the library recalculates the scale at once, so in this
        /// stub PixelPositionToValue keeps the last painted scale until the next layout.
        /// </summary>
        public void RecalculateAxesScale()
        {
            Owner?.Invalidate();
        }
    }

    public class Legend : ChartNamedElement
    {
        public StringAlignment Alignment { get; set; }
        public bool IsDockedInsideChartArea { get; set; }
        public float MaximumAutoSize { get; set; }
        public Docking Docking { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public bool Enabled { get; set; } = true;
    }

    public class DataPoint
    {
        public DataPoint(double x, double y)
        {
            XValue = x;
            YValues = new[] { y };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public Color Color { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public int AddXY(double x, double y)
        {
            Add(new DataPoint(x, y));
            return Count - 1;
        }

        /// <summary>
        /// Replaces the points by those of the list, reading the named properties of each item.
        /// </summary>
        public void DataBind(IEnumerable dataSource, string xField, string yFields, string otherFields)
        {
            Clear();
            foreach (object item in dataSource)
            {
                Type type = item.GetType();
                // yFields is read as a single property name and otherFields is ignored, while the
                // library accepts a comma-separated list of Y fields.
                AddXY(Convert.ToDouble(type.GetProperty(xField).GetValue(item)), Convert.ToDouble(type.GetProperty(yFields).GetValue(item)));
            }
        }
    }

    public class Series : ChartNamedElement
    {
        public int BorderWidth { get; set; } = 1;
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; }
        public string Legend { get; set; }
        public AxisType YAxisType { get; set; }
        public ChartValueType XValueType { get; set; }
        public ChartColorPalette Palette { get; set; }
        /// <summary>
        /// Defaults to blue and Palette is never used, while the library leaves the color empty and
        /// picks one from the palette.
        /// </summary>
        public Color Color { get; set; } = Color.Blue;
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; }
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; } = -1;
    }

    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipEventArgs(int x, int y, string text, HitTestResult result)
        {
            X = x;
            Y = y;
            Text = text;
            HitTestResult = result;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public string Text { get; set; }
        public HitTestResult HitTestResult { get; private set; }
    }
}
