// Stand-in for the Chart control of System.Windows.Forms.DataVisualization.Charting: paints each series' points as
// lines on its chart area (primary or secondary Y axis), the axis labels, the legends and the cursor lines; hit tests
// data points, raises GetToolTipText, and saves the chart as an image.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control
    {
        private const int LabelCount = 5;
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText = string.Empty;

        public Chart()
        {
            ChartAreas = new ChartNamedElementCollection<ChartArea> { Owner = this };
            Series = new ChartNamedElementCollection<Series> { Owner = this };
            Legends = new ChartNamedElementCollection<Legend> { Owner = this };
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public event EventHandler<ToolTipEventArgs> GetToolTipText;

        public ChartNamedElementCollection<ChartArea> ChartAreas { get; private set; }

        public ChartNamedElementCollection<Series> Series { get; private set; }

        public ChartNamedElementCollection<Legend> Legends { get; private set; }

        /// <summary>
        /// Reports a data point only when one lies under 8 pixels from the mouse, the nearest one
        /// winning, and otherwise the plotting area or nothing; the library also returns axes,
        /// legend items and other element types.
        /// </summary>
        public HitTestResult HitTest(int x, int y)
        {
            var result = new HitTestResult { ChartElementType = ChartElementType.Nothing };
            double nearest = 8;
            foreach (ChartArea area in ChartAreas)
            {
                RectangleF plot = Layout(area);
                if (plot.Contains(x, y))
                {
                    result.ChartElementType = ChartElementType.PlottingArea;
                }
                foreach (Series series in Series.Where(s => s.ChartArea == area.Name))
                {
                    Axis axisY = series.YAxisType == AxisType.Primary ? area.AxisY : area.AxisY2;
                    for (int i = 0; i < series.Points.Count; i++)
                    {
                        DataPoint point = series.Points[i];
                        double distance = Math.Sqrt(Math.Pow(area.AxisX.ValueToPixel(point.XValue) - x, 2) + Math.Pow(axisY.ValueToPixel(point.YValues[0]) - y, 2));
                        if (distance < nearest)
                        {
                            nearest = distance;
                            result = new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = series, PointIndex = i };
                        }
                    }
                }
            }
            return result;
        }

        public void SaveImage(string imageFileName, ImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1)))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    Render(graphics);
                }
                bitmap.Save(imageFileName, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var args = new ToolTipEventArgs(e.X, e.Y, string.Empty, HitTest(e.X, e.Y));
            GetToolTipText?.Invoke(this, args);
            if (args.Text != toolTipText)
            {
                toolTipText = args.Text;
                toolTip.SetToolTip(this, toolTipText);
            }
            Invalidate();
        }

        /// <summary>
        /// Places the area's plot in the control and sets its axes' scales from their limits or from the data.
        /// </summary>
        private RectangleF Layout(ChartArea area)
        {
            // The plot's insets are fixed pixel offsets here, while the library sizes them from
            // the axis labels and legends.
            var plot = new RectangleF(
                Width * area.Position.X / 100 + 40,
                Height * area.Position.Y / 100 + 5,
                Width * area.Position.Width / 100 - 90,
                Height * area.Position.Height / 100 - 25);
            List<Series> series = Series.Where(s => s.ChartArea == area.Name).ToList();
            Scale(area.AxisX, series.SelectMany(s => s.Points).Select(p => p.XValue), plot.Left, plot.Right);
            Scale(area.AxisY, series.Where(s => s.YAxisType == AxisType.Primary).SelectMany(s => s.Points).Select(p => p.YValues[0]), plot.Bottom, plot.Top);
            Scale(area.AxisY2, series.Where(s => s.YAxisType == AxisType.Secondary).SelectMany(s => s.Points).Select(p => p.YValues[0]), plot.Bottom, plot.Top);
            return plot;
        }

        /// <summary>
        /// Interval and IsStartedFromZero are ignored, and the margin is 5% of the range; the
        /// library's automatic scale includes zero when IsStartedFromZero is set and rounds its
        /// limits to the axis interval.
        /// </summary>
        private static void Scale(Axis axis, IEnumerable<double> values, float pixelStart, float pixelEnd)
        {
            List<double> data = values.Where(v => !double.IsNaN(v)).ToList();
            double minimum = !double.IsNaN(axis.Minimum) ? axis.Minimum : data.Count > 0 ? data.Min() : 0;
            double maximum = !double.IsNaN(axis.Maximum) ? axis.Maximum : data.Count > 0 ? data.Max() : 1;
            if (maximum - minimum < 1e-9)
            {
                minimum -= 1;
                maximum += 1;
            }
            if (axis.IsMarginVisible && double.IsNaN(axis.Minimum) && double.IsNaN(axis.Maximum))
            {
                double margin = (maximum - minimum) * 0.05;
                minimum -= margin;
                maximum += margin;
            }
            axis.ViewMinimum = minimum;
            axis.ViewMaximum = maximum;
            axis.PixelStart = pixelStart;
            axis.PixelEnd = pixelEnd;
        }

        private void Render(Graphics graphics)
        {
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (ChartArea area in ChartAreas)
            {
                RectangleF plot = Layout(area);
                using (var brush = new SolidBrush(area.BackColor))
                {
                    graphics.FillRectangle(brush, plot);
                }
                DrawAxes(graphics, area, plot);
                foreach (Series series in Series.Where(s => s.ChartArea == area.Name))
                {
                    DrawSeries(graphics, series, area.AxisX, series.YAxisType == AxisType.Primary ? area.AxisY : area.AxisY2, plot);
                }
                using (var pen = new Pen(area.AxisX.LineColor))
                {
                    if (!double.IsNaN(area.CursorX.Position))
                    {
                        float x = area.AxisX.ValueToPixel(area.CursorX.Position);
                        graphics.DrawLine(pen, x, plot.Top, x, plot.Bottom);
                    }
                    if (!double.IsNaN(area.CursorY.Position))
                    {
                        float y = area.AxisY.ValueToPixel(area.CursorY.Position);
                        graphics.DrawLine(pen, plot.Left, y, plot.Right, y);
                    }
                }
            }
            DrawLegends(graphics);
        }

        /// <summary>
        /// Draws six evenly spaced labels per axis and no grid lines, while the library draws the
        /// MajorGrid lines and spaces the labels by each axis's Interval.
        /// </summary>
        private void DrawAxes(Graphics graphics, ChartArea area, RectangleF plot)
        {
            bool isTime = Series.Any(s => s.ChartArea == area.Name && s.XValueType == ChartValueType.Time);
            for (int i = 0; i <= LabelCount; i++)
            {
                double fraction = (double)i / LabelCount;
                DrawLabel(graphics, area.AxisX, area.AxisX.ViewMinimum + fraction * (area.AxisX.ViewMaximum - area.AxisX.ViewMinimum), isTime, p => new PointF(p - 15, plot.Bottom + 3));
                DrawLabel(graphics, area.AxisY, area.AxisY.ViewMinimum + fraction * (area.AxisY.ViewMaximum - area.AxisY.ViewMinimum), false, p => new PointF(plot.Left - 38, p - 6));
                DrawLabel(graphics, area.AxisY2, area.AxisY2.ViewMinimum + fraction * (area.AxisY2.ViewMaximum - area.AxisY2.ViewMinimum), false, p => new PointF(plot.Right + 3, p - 6));
            }
            using (var pen = new Pen(area.AxisX.LineColor))
            {
                graphics.DrawRectangle(pen, plot.X, plot.Y, plot.Width, plot.Height);
            }
        }

        private void DrawLabel(Graphics graphics, Axis axis, double value, bool isTime, Func<float, PointF> place)
        {
            using (var brush = new SolidBrush(axis.LabelStyle.ForeColor))
            {
                graphics.DrawString(axis.FormatLabel(value, isTime), Font, brush, place(axis.ValueToPixel(value)));
            }
        }

        /// <summary>
        /// Every series is drawn as plain lines whatever its ChartType, with no markers.
        /// </summary>
        private static void DrawSeries(Graphics graphics, Series series, Axis axisX, Axis axisY, RectangleF plot)
        {
            graphics.SetClip(plot);
            for (int i = 1; i < series.Points.Count; i++)
            {
                DataPoint from = series.Points[i - 1];
                DataPoint to = series.Points[i];
                using (var pen = new Pen(to.Color.IsEmpty ? series.Color : to.Color, series.BorderWidth))
                {
                    graphics.DrawLine(pen, axisX.ValueToPixel(from.XValue), axisY.ValueToPixel(from.YValues[0]), axisX.ValueToPixel(to.XValue), axisY.ValueToPixel(to.YValues[0]));
                }
            }
            graphics.ResetClip();
        }

        /// <summary>
        /// Legends are stacked at a fixed spot near the top right, ignoring Docking, Alignment,
        /// IsDockedInsideChartArea and BackColor, all of which the library honours.
        /// </summary>
        private void DrawLegends(Graphics graphics)
        {
            float y = 8;
            foreach (Legend legend in Legends.Where(l => l.Enabled))
            {
                foreach (Series series in Series.Where(s => s.Legend == legend.Name))
                {
                    using (var line = new Pen(series.Color, 3))
                    using (var text = new SolidBrush(legend.ForeColor))
                    {
                        SizeF size = graphics.MeasureString(series.Name, Font);
                        float x = Width - size.Width - 100;
                        graphics.DrawLine(line, x, y + size.Height / 2, x + 20, y + size.Height / 2);
                        graphics.DrawString(series.Name, Font, text, x + 24, y);
                        y += size.Height + 2;
                    }
                }
            }
        }
    }
}
