// Stand-in for System.Windows.Forms.DataVisualization.Charting (the MS Chart control of .NET
// Framework): Mono's copy throws on ChartAreas/Series. Only the members the program calls; the
// Chart paints its column/line series itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType
    {
        Point = 0,
        Line = 3,
        Column = 10
    }

    public class Axis
    {
        public Axis()
        {
            Title = string.Empty;
        }

        public string Title { get; set; }
    }

    public class ChartArea
    {
        public ChartArea() : this("ChartArea1")
        {
        }

        public ChartArea(string name)
        {
            Name = name;
            AxisX = new Axis();
            AxisY = new Axis();
        }

        public string Name { get; set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
    }

    public class Title
    {
        public Title() : this(string.Empty)
        {
        }

        public Title(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(string label, double y)
        {
            AxisLabel = label;
            YValue = y;
        }

        public string AxisLabel { get; set; }
        public double YValue { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public void AddXY(object x, double y)
        {
            // Any x becomes only a label here; the real AddXY keeps a numeric x as the point's X
            // value.
            Add(new DataPoint(Convert.ToString(x, CultureInfo.CurrentCulture), y));
        }
    }

    public class Series
    {
        public Series() : this("Series1")
        {
        }

        public Series(string name)
        {
            Name = name;
            ChartType = SeriesChartType.Column;
            // Every series starts steel blue here; the real Series starts with an empty color and
            // gets one from the chart's palette.
            Color = Color.SteelBlue;
            Points = new DataPointCollection();
        }

        public string Name { get; set; }
        public SeriesChartType ChartType { get; set; }
        public Color Color { get; set; }
        public string XValueMember { get; set; }
        public string YValueMembers { get; set; }
        public DataPointCollection Points { get; private set; }
    }

    /// <summary>
    /// A collection whose items can also be found by name, as the chart's collections are.
    /// </summary>
    public class NamedCollection<T> : Collection<T>
    {
        private readonly Func<T, string> nameOf;
        private readonly Func<string, T> create;

        internal NamedCollection(Func<T, string> nameOf, Func<string, T> create)
        {
            this.nameOf = nameOf;
            this.create = create;
        }

        public T this[string name]
        {
            get
            {
                foreach (var item in this)
                {
                    if (nameOf(item) == name)
                    {
                        return item;
                    }
                }
                throw new ArgumentException(name);
            }
        }

        public T Add(string name)
        {
            var item = create(name);
            Add(item);
            return item;
        }
    }

    public class Chart : Control
    {
        public Chart()
        {
            ChartAreas = new NamedCollection<ChartArea>(item => item.Name, name => new ChartArea(name));
            Series = new NamedCollection<Series>(item => item.Name, name => new Series(name));
            // Titles are found and created by their Text here; the real Titles.Add(name) sets the
            // new title's Name and leaves its text empty.
            Titles = new NamedCollection<Title>(item => item.Text, text => new Title(text));
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public NamedCollection<ChartArea> ChartAreas { get; private set; }
        public NamedCollection<Series> Series { get; private set; }
        public NamedCollection<Title> Titles { get; private set; }

        /// <summary>
        /// A DataTable (or any IEnumerable of DataRowView/objects): DataBind fills each series'
        /// points from its XValueMember and YValueMembers columns.
        /// </summary>
        public object DataSource { get; set; }

        public void DataBind()
        {
            var rows = new List<object>();
            var table = DataSource as System.Data.DataTable;
            if (table != null)
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    rows.Add(row);
                }
            }
            else if (DataSource is IEnumerable)
            {
                foreach (var item in (IEnumerable)DataSource)
                {
                    rows.Add(item);
                }
            }

            foreach (var series in Series)
            {
                series.Points.Clear();
                foreach (var row in rows)
                {
                    // YValueMembers is read as a single column name here, while the real chart
                    // also takes a comma-separated list.
                    series.Points.AddXY(ValueOf(row, series.XValueMember), ToDouble(ValueOf(row, series.YValueMembers)));
                }
            }
            Invalidate();
        }

        private static object ValueOf(object row, string member)
        {
            if (string.IsNullOrEmpty(member))
            {
                return null;
            }
            var dataRow = row as System.Data.DataRow;
            if (dataRow != null)
            {
                return dataRow[member];
            }
            var property = TypeDescriptor.GetProperties(row)[member];
            return property == null ? null : property.GetValue(row);
        }

        private static double ToDouble(object value)
        {
            double result;
            if (value == null || value is DBNull)
            {
                return 0;
            }
            if (value is string)
            {
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out result) ? result : 0;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.Clear(BackColor);

            var top = 8;
            using (var titleFont = new Font(Font.FontFamily, Font.Size + 2, FontStyle.Bold))
            {
                foreach (var title in Titles)
                {
                    if (!string.IsNullOrEmpty(title.Text))
                    {
                        var size = g.MeasureString(title.Text, titleFont);
                        g.DrawString(title.Text, titleFont, Brushes.Black, (Width - size.Width) / 2, top);
                        top += (int)size.Height + 2;
                    }
                }
            }

            // Only the first area's axis titles are drawn and all series share one plot; the real
            // chart draws every area with its own series.
            var area = ChartAreas.Count > 0 ? ChartAreas[0] : new ChartArea();
            var plot = new Rectangle(60, top + 8, Math.Max(10, Width - 80), Math.Max(10, Height - top - 60));
            var max = 0.0;
            var count = 0;
            foreach (var series in Series)
            {
                count = Math.Max(count, series.Points.Count);
                foreach (var point in series.Points)
                {
                    max = Math.Max(max, point.YValue);
                }
            }
            if (max <= 0)
            {
                max = 1;
            }

            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            for (var i = 0; i <= 4; i++)
            {
                var y = plot.Bottom - plot.Height * i / 4;
                g.DrawLine(Pens.LightGray, plot.Left + 1, y, plot.Right, y);
                g.DrawString((max * i / 4).ToString("0.###", CultureInfo.CurrentCulture), Font, Brushes.Black, 2, y - 7);
            }
            if (!string.IsNullOrEmpty(area.AxisY.Title))
            {
                g.DrawString(area.AxisY.Title, Font, Brushes.Black, 2, plot.Top - 16 < 0 ? 0 : plot.Top - 16);
            }
            if (!string.IsNullOrEmpty(area.AxisX.Title))
            {
                var size = g.MeasureString(area.AxisX.Title, Font);
                g.DrawString(area.AxisX.Title, Font, Brushes.Black, plot.Left + (plot.Width - size.Width) / 2, Height - size.Height - 2);
            }
            if (count == 0)
            {
                return;
            }

            var slot = (float)plot.Width / count;
            var labelEvery = Math.Max(1, (int)Math.Ceiling(60f / Math.Max(1f, slot)));
            foreach (var series in Series)
            {
                using (var brush = new SolidBrush(series.Color))
                using (var pen = new Pen(series.Color, 2))
                {
                    PointF? last = null;
                    for (var i = 0; i < series.Points.Count; i++)
                    {
                        var point = series.Points[i];
                        // Negative values draw at zero height and the Y axis always spans zero to
                        // the largest value; the real chart scales its axes to include negatives.
                        var height = (float)(plot.Height * Math.Max(0, point.YValue) / max);
                        var x = plot.Left + slot * i;
                        // Every type but Column, Point included, is drawn as dots joined by lines
                        // here; the real chart draws Point series as unjoined markers.
                        if (series.ChartType == SeriesChartType.Column)
                        {
                            g.FillRectangle(brush, x + slot * 0.15f, plot.Bottom - height, Math.Max(1f, slot * 0.7f), height);
                        }
                        else
                        {
                            var here = new PointF(x + slot / 2, plot.Bottom - height);
                            if (last.HasValue)
                            {
                                g.DrawLine(pen, last.Value, here);
                            }
                            g.FillEllipse(brush, here.X - 2, here.Y - 2, 4, 4);
                            last = here;
                        }
                        if (i % labelEvery == 0 && point.AxisLabel != null)
                        {
                            g.DrawString(point.AxisLabel, Font, Brushes.Black, x, plot.Bottom + 3);
                        }
                    }
                }
            }
        }
    }
}
