/*
 * Draws a bar chart and reports which bar the mouse is over. Layout is computed on demand:
 * GetPlotArea takes the space left by the labels, GetSlots splits its width evenly among the XAxis
 * keys, and GetBar scales each key's value against the largest YAxis key. OnPaint and OnMouseMove
 * both go through these, so what is drawn and what is hit-tested agree. The hovered key is kept
 * between mouse moves so ChartHover and ChartLeave fire only when the bar under the pointer
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// Arguments of the chart's bar events: the x axis key of the bar
    /// </summary>
    public class ChartEventArgs : EventArgs {
        public string XAxis { get; private set; }

        public ChartEventArgs(string xAxis) {
            XAxis = xAxis;
        }
    }

    public delegate void ChartEventHandler(object sender, ChartEventArgs e);

    /// <summary>
    /// Bar chart: one bar for each XAxis key in order (its bool says whether the label is drawn),
    /// heights from Values on a scale whose top is the largest YAxis key, with grid lines, labels
    /// and gradient bars. Moving over a bar raises ChartHover, leaving it ChartLeave.
    /// </summary>
    public class JcChart : Control {

        #region Private Variables

        private Dictionary<string, bool> _xAxis;
        private Dictionary<double, string> _yAxis;
        private Dictionary<string, double> _values;
        private string _hoverKey;

        #endregion

        #region Public Properties

        /// <summary>
        /// Only assigning a dictionary repaints; changing the entries of the one already set does
        /// not call Invalidate.
        /// </summary>
        public Dictionary<string, bool> XAxis {
            get { return _xAxis; }
            set { _xAxis = value; Invalidate(); }
        }

        public Dictionary<double, string> YAxis {
            get { return _yAxis; }
            set { _yAxis = value; Invalidate(); }
        }

        public Dictionary<string, double> Values {
            get { return _values; }
            set { _values = value; Invalidate(); }
        }

        /// <summary>
        /// Least height of a bar that has a value
        /// </summary>
        public int BarMinHeight { get; set; }
        /// <summary>
        /// Gradient colors of the bars
        /// </summary>
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        /// <summary>
        /// Space between a bar and the edges of its slot
        /// </summary>
        public Padding BarPadding { get; set; }
        public Color ChartBorderColor { get; set; }
        public int ChartBorderWidth { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Color XGridColor { get; set; }
        public int XGridWidth { get; set; }
        public StringAlignment XLabelAlignment { get; set; }
        public Color XLabelColor { get; set; }
        public Font XLabelFont { get; set; }
        public int XLabelHeight { get; set; }
        public int XLabelPadding { get; set; }
        public Color YGridColor { get; set; }
        public int YGridWidth { get; set; }
        public StringAlignment YLabelAlignment { get; set; }
        public Color YLabelColor { get; set; }
        public Font YLabelFont { get; set; }
        public int YLabelPadding { get; set; }
        public int YLabelWidth { get; set; }

        #endregion

        #region Events

        public event ChartEventHandler ChartHover;
        public event ChartEventHandler ChartLeave;

        #endregion

        public JcChart() {
            // All painting happens in OnPaint into a double buffer, and ResizeRedraw repaints the
            // whole control on resize, since every slot's width depends on the control's width.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Color1 = Color.LightSkyBlue;
            Color2 = Color.SteelBlue;
            ChartBorderColor = Color.Gray;
            ChartBorderWidth = 1;
            XGridColor = YGridColor = Color.LightGray;
            XGridWidth = YGridWidth = 1;
            XLabelColor = YLabelColor = Color.Black;
            // The label fonts take the control's Font as it is now; a later change of Font does
            // not reach them.
            XLabelFont = YLabelFont = Font;
            XLabelHeight = 20;
            YLabelWidth = 48;
            XLabelAlignment = StringAlignment.Center;
        }

        #region Layout

        /// <summary>
        /// The area of the bars: the control less the y labels at the left and the x labels below
        /// </summary>
        private Rectangle GetPlotArea() {
            // Half a font height is kept above the plot so the label of the topmost grid line,
            // centered on it, is not cut off; both sizes are held to at least 1 when the control
            // is smaller than its labels.
            int top = YLabelFont.Height / 2;
            return new Rectangle(YLabelWidth, top, Math.Max(1, Width - YLabelWidth - 2), Math.Max(1, Height - XLabelHeight - top));
        }

        private double GetTop() {
            double top = 0;
            if (_yAxis != null) {
                foreach (double y in _yAxis.Keys) {
                    top = Math.Max(top, y);
                }
            }
            // With no keys, or none above 0, the top is 1, so the divisions by it never divide by
            // zero.
            return top > 0 ? top : 1;
        }

        /// <summary>
        /// Slot of each x axis key, in order
        /// </summary>
        private List<KeyValuePair<string, RectangleF>> GetSlots() {
            List<KeyValuePair<string, RectangleF>> slots = new List<KeyValuePair<string, RectangleF>>();
            if (_xAxis == null || _xAxis.Count == 0) {
                return slots;
            }
            Rectangle plot = GetPlotArea();
            // Every slot has the same float width: a 300 pixel plot with 7 keys gives slots of
            // about 42.86 pixels, slot i starting at plot.X plus i times that width, in the order
            // the dictionary enumerates its keys.
            float width = (float)plot.Width / _xAxis.Count;
            int i = 0;
            foreach (string key in _xAxis.Keys) {
                slots.Add(new KeyValuePair<string, RectangleF>(key, new RectangleF(plot.X + i * width, plot.Y, width, plot.Height)));
                i++;
            }
            return slots;
        }

        /// <summary>
        /// The bar of a key that has a value, or an empty rectangle
        /// </summary>
        private RectangleF GetBar(string key, RectangleF slot) {
            double value;
            // Keys without a value get an empty rectangle, which is neither painted nor hit by the
            // mouse.
            if (_values == null || !_values.TryGetValue(key, out value)) {
                return RectangleF.Empty;
            }
            // The value's share of the top is applied to the slot height less the vertical
            // padding: value 25, top 100, slot 200 and padding 5 above and below give 0.25 * 190 =
            // 47.5 pixels.
            float height = (float)(value / GetTop() * (slot.Height - BarPadding.Top - BarPadding.Bottom));
            // Any key with a value, 0 included, is at least BarMinHeight tall, so it can still be
            // seen and hovered.
            height = Math.Max(height, BarMinHeight);
            // The bar grows up from the bottom padding of its slot, and its width never falls
            // below 1.
            return new RectangleF(slot.X + BarPadding.Left, slot.Bottom - BarPadding.Bottom - height,
                Math.Max(1, slot.Width - BarPadding.Horizontal), height);
        }

        #endregion

        #region Event Handlers

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            using (Brush back = new SolidBrush(BackColor)) {
                g.FillRectangle(back, ClientRectangle);
            }
            Rectangle plot = GetPlotArea();
            double top = GetTop();

            // y grid and labels
            if (_yAxis != null) {
                using (Pen pen = new Pen(YGridColor, YGridWidth))
                using (Brush brush = new SolidBrush(YLabelColor))
                using (StringFormat format = new StringFormat()) {
                    format.Alignment = YLabelAlignment;
                    format.LineAlignment = StringAlignment.Center;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    foreach (KeyValuePair<double, string> y in _yAxis) {
                        // Grid lines sit key / top of the plot height above its bottom: key 50
                        // with top 100 on a plot from 50 to 250 gives y = 250 - 0.5 * 200 = 150.
                        float py = (float)(plot.Bottom - y.Key / top * plot.Height);
                        g.DrawLine(pen, plot.Left, py, plot.Right, py);
                        // The label box is two font heights tall and centered on the grid line by
                        // the Center line alignment, and it ends YLabelPadding short of the plot.
                        RectangleF rect = new RectangleF(0, py - YLabelFont.Height, YLabelWidth - YLabelPadding, YLabelFont.Height * 2);
                        g.DrawString(y.Value, YLabelFont, brush, rect, format);
                    }
                }
            }

            // x grid, bars and labels
            using (Pen pen = new Pen(XGridColor, XGridWidth))
            using (Brush brush = new SolidBrush(XLabelColor))
            using (StringFormat format = new StringFormat()) {
                format.Alignment = XLabelAlignment;
                format.LineAlignment = StringAlignment.Near;
                foreach (KeyValuePair<string, RectangleF> slot in GetSlots()) {
                    g.DrawLine(pen, slot.Value.Right, plot.Top, slot.Value.Right, plot.Bottom);
                    RectangleF bar = GetBar(slot.Key, slot.Value);
                    // Empty rectangles are skipped, since a LinearGradientBrush cannot be built on
                    // a rectangle with no width or height.
                    if (bar.Width > 0 && bar.Height > 0) {
                        using (Brush barBrush = new LinearGradientBrush(bar, Color1, Color2, GradientMode)) {
                            g.FillRectangle(barBrush, bar);
                        }
                    }
                    // The key came from _xAxis, so the lookup cannot miss; its bool decides
                    // whether this slot's label is drawn.
                    if (_xAxis[slot.Key]) {
                        RectangleF rect = new RectangleF(slot.Value.X, plot.Bottom + XLabelPadding, slot.Value.Width, XLabelHeight - XLabelPadding);
                        g.DrawString(slot.Key, XLabelFont, brush, rect, format);
                    }
                }
            }

            // The border is drawn last, so it lies over the grid lines and bar edges at the plot's
            // sides.
            if (ChartBorderWidth > 0) {
                using (Pen pen = new Pen(ChartBorderColor, ChartBorderWidth)) {
                    g.DrawRectangle(pen, plot);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            string key = null;
            foreach (KeyValuePair<string, RectangleF> slot in GetSlots()) {
                // Hits are tested against the bars, not whole slots, so the pointer above a short
                // bar counts as over none; the first bar containing it wins.
                if (GetBar(slot.Key, slot.Value).Contains(e.Location)) {
                    key = slot.Key;
                    break;
                }
            }
            // Events fire only when the hovered key changes: moving from one bar to another raises
            // ChartLeave for the old key and then ChartHover for the new one, and moving within a
            // bar raises nothing.
            if (key != _hoverKey) {
                LeaveBar();
                _hoverKey = key;
                if (key != null && ChartHover != null) {
                    ChartHover(this, new ChartEventArgs(key));
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            LeaveBar();
            base.OnMouseLeave(e);
        }

        private void LeaveBar() {
            if (_hoverKey != null) {
                // The key is cleared before ChartLeave is raised, so a LeaveBar reached again from
                // inside a handler raises no second ChartLeave.
                string key = _hoverKey;
                _hoverKey = null;
                if (ChartLeave != null) {
                    ChartLeave(this, new ChartEventArgs(key));
                }
            }
        }

        #endregion
    }
}
