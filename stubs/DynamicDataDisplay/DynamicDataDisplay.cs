// Stand-in for the DynamicDataDisplay charting library (a WPF renderer), which no package
// registry here serves. It holds only what MainWindow calls: a plotter panel that takes line
// graphs as children and draws each as a polyline on one scale shared by all its lines. It has
// no zoom, no ticks and no legend drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Microsoft.Research.DynamicDataDisplay
{
    public class ChartPlotter : Grid
    {
        public ChartPlotter()
        {
            // Like the real plotter, a new one already holds its eleven built-in parts (two
            // default axes, axis grid, mouse and keyboard navigation, context menu, two axis
            // navigations, two legends, long-operation indicator); here they are empty elements.
            // The default horizontal axis is the first.
            for (int i = 0; i < 11; i++)
            {
                Children.Add(new FrameworkElement());
            }
        }

        /// <summary>
        /// Takes the place of the default horizontal axis among the children.
        /// </summary>
        public UIElement MainHorizontalAxis
        {
            get { return Children[0]; }
            set { Children[0] = value; }
        }

        /// <summary>
        /// A line added or removed changes the shared scale, so every line is drawn again.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            foreach (LineGraph line in Children.OfType<LineGraph>())
            {
                line.InvalidateVisual();
            }
        }
    }

    public class LineGraph : FrameworkElement
    {
        private readonly IPointDataSource dataSource;

        public LineGraph()
        {
        }

        public LineGraph(IPointDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public Pen LinePen { get; set; }

        public PenDescription Description { get; set; }

        /// <summary>
        /// Draws the points as a polyline with LinePen, scaled to the range of all lines of the
        /// plotter, so lines over different dates stand side by side.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            ChartPlotter plotter = Parent as ChartPlotter;
            if (plotter == null || dataSource == null || LinePen == null) return;

            List<Point> all = plotter.Children.OfType<LineGraph>().Where(l => l.dataSource != null).SelectMany(l => l.dataSource.GetPoints()).ToList();
            List<Point> own = dataSource.GetPoints().ToList();
            if (own.Count < 2) return;

            double minX = all.Min(p => p.X), maxX = all.Max(p => p.X);
            double minY = all.Min(p => p.Y), maxY = all.Max(p => p.Y);
            double width = maxX > minX ? maxX - minX : 1;
            double height = maxY > minY ? maxY - minY : 1;

            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                List<Point> screen = own.Select(p => new Point((p.X - minX) / width * ActualWidth, ActualHeight - (p.Y - minY) / height * ActualHeight)).ToList();
                context.BeginFigure(screen[0], false, false);
                context.PolyLineTo(screen.Skip(1).ToList(), true, false);
            }
            drawingContext.DrawGeometry(null, LinePen, geometry);
        }
    }

    public class PenDescription
    {
        public PenDescription(string description)
        {
        }
    }

    public class VerticalAxisTitle : ContentControl
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class HorizontalDateTimeAxis : FrameworkElement
    {
        /// <summary>
        /// A date as a number of days, so the x scale runs in days.
        /// </summary>
        public double ConvertToDouble(DateTime dateTime)
        {
            return (double)dateTime.Ticks / TimeSpan.TicksPerDay;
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
        private Func<T, double> xMapping = t => 0;
        private Func<T, double> yMapping = t => 0;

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
            return data.Select(t => new Point(xMapping(t), yMapping(t)));
        }
    }

    /// <summary>
    /// Pairs the x of the first source with the y of the second, point by point.
    /// </summary>
    public class CompositeDataSource : IPointDataSource
    {
        private readonly IPointDataSource[] sources;

        public CompositeDataSource(params IPointDataSource[] sources)
        {
            this.sources = sources;
        }

        public IEnumerable<Point> GetPoints()
        {
            return sources[0].GetPoints().Zip(sources[1].GetPoints(), (x, y) => new Point(x.X, y.Y));
        }
    }
}
