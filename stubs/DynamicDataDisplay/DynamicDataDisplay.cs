// Stand-in for the DynamicDataDisplay chart library, which no registry serves here. It holds only
// what the program calls and draws each line plainly, scaled to fill the plotter: no ticks, labels,
// legend drawing or zoom.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts")]

namespace Microsoft.Research.DynamicDataDisplay
{
    public class ChartPlotter : Grid
    {
        public HorizontalDateTimeAxis HorizontalAxis { get; set; }
        public Legend Legend { get; } = new Legend();

        public void RemoveUserElements()
        {
            Children.Clear();
        }

        public void AddLineGraph(IPointDataSource pointSource, Color color, double thickness, string description)
        {
            Polyline line = new Polyline();
            line.Stroke = new SolidColorBrush(color);
            line.StrokeThickness = thickness;
            line.Stretch = Stretch.Fill;
            // Screen y grows downwards, so the values are turned over to draw larger ones higher.
            line.Points = new PointCollection(pointSource.GetPoints().Select(p => new Point(p.X, -p.Y)));
            Children.Add(line);
        }
    }

    public class Legend
    {
        public double LegendLeft { get; set; }
        public double LegendRight { get; set; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class HorizontalDateTimeAxis
    {
        public void AddToPlotter(ChartPlotter plotter)
        {
        }

        public double ConvertToDouble(DateTime dateTime)
        {
            return dateTime.Ticks;
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        IEnumerable<Point> GetPoints();
    }

    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> data;
        private Func<T, double> xMapping;
        private Func<T, double> yMapping;

        public EnumerableDataSource(IEnumerable<T> data)
        {
            this.data = data;
        }

        public void SetXMapping(Func<T, double> mapping)
        {
            xMapping = mapping;
        }

        public void SetYMapping(Func<T, double> mapping)
        {
            yMapping = mapping;
        }

        public IEnumerable<Point> GetPoints()
        {
            return data.Select(item => new Point(xMapping(item), yMapping(item)));
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    // The program imports this namespace and uses none of its markers; this type only makes it exist.
    internal class PointMarker
    {
    }
}
