using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace Norvetor.Common.UI
{
    /// <summary>
    /// Container for chart series properties
    /// </summary>
    internal class ChartSeriesProperties
    {
        /// <summary>
        /// Primary or secondary axis
        /// </summary>
        internal AxisType AxisType { get; private set; }

        /// <summary>
        /// Color of series/ graph line
        /// </summary>
        internal Color Color { get; private set; }

        internal string LegendName { get; private set; }

        /// <summary>
        /// Name of data on graph
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// List of DataPoint for graph
        /// </summary>
        private List<PointData> dataPoints;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name to display</param>
        /// <param name="color">color of line to graph</param>
        internal ChartSeriesProperties(string name, Color color, string legendName, AxisType axisType)
        {
            // Every property has a private setter, so these values are fixed once the series is
            // constructed.
            this.Name = name;
            this.Color = color;
            this.LegendName = legendName;
            this.AxisType = axisType;
            // The list starts empty, so GetPointCount returns 0 until AddDataPoint is called.
            this.dataPoints = new List<PointData>();
        }

        /// <summary>
        /// Adds point to Series
        /// </summary>
        /// <param name="xPos">Value for X axis</param>
        /// <param name="yPos">Value for Y axis</param>
        internal void AddDataPoint(double xPos, double yPos)
        {
            // Points keep insertion order and duplicates are allowed; nothing sorts them by X.
            this.dataPoints.Add(new PointData(xPos, yPos));
        }

        /// <summary>
        /// Removes all the points in the series
        /// </summary>
        internal void ClearDataPoints()
        {
            this.dataPoints.Clear();
        }

        /// <summary>
        /// Gets number of values in = series
        /// </summary>
        internal int GetPointCount()
        {
            return this.dataPoints.Count;
        }

        /// <summary>
        /// Gets the list of points in the series
        /// </summary>
        /// <returns>List of PointData</returns>
        internal List<PointData> GetPointList()
        {
            // Returns the live list rather than a copy, so callers that add or remove items change
            // this series directly.
            return this.dataPoints;
        }

        /// <summary>
        /// Removes point from series
        /// </summary>
        internal void RemoveDataPoint(PointData p)
        {
            // PointData does not override Equals, so only the same instance matches; a new point
            // with equal coordinates is not removed.
            this.dataPoints.Remove(p);
        }


        /// <summary>
        /// Container for x,y point
        /// </summary>
        public class PointData
        {
            /// <summary>
            /// Value for the X axis
            /// </summary>
            public double XPos { get; private set; }


            /// <summary>
            /// Value for the Y axis
            /// </summary>
            public double YPos { get; private set; }


            /// <summary>
            /// Constructor
            /// </summary>
            internal PointData(double xPos, double yPos)
            {
                this.XPos = xPos;
                this.YPos = yPos;
            }
        }
    }
}
