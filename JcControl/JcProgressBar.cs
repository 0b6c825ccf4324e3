using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// Progress bar drawn with a gradient, optionally showing the percentage.
    /// </summary>
    public class JcProgressBar : Control {

        #region Private Variables

        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private bool _showPercent;
        private BorderStyle _borderStyle = BorderStyle.None;
        private LinearGradientMode _gradientMode = LinearGradientMode.Vertical;
        private Color _gradientColor1 = Color.PaleGreen;
        private Color _gradientColor2 = Color.ForestGreen;

        #endregion

        #region Public Properties

        public int Minimum {
            get { return _minimum; }
            set { _minimum = value; Invalidate(); }
        }

        public int Maximum {
            get { return _maximum; }
            set { _maximum = value; Invalidate(); }
        }

        /// <summary>
        /// Kept between Minimum and Maximum
        /// </summary>
        public int Value {
            get { return _value; }
            // Minimum is applied last, so when Minimum exceeds Maximum, Value becomes Minimum.
            // Changing Minimum or Maximum does not re-clamp Value.
            set { _value = Math.Max(_minimum, Math.Min(_maximum, value)); Invalidate(); }
        }

        public bool ShowPercent {
            get { return _showPercent; }
            set { _showPercent = value; Invalidate(); }
        }

        public BorderStyle BorderStyle {
            get { return _borderStyle; }
            set { _borderStyle = value; Invalidate(); }
        }

        public LinearGradientMode GradientMode {
            get { return _gradientMode; }
            set { _gradientMode = value; Invalidate(); }
        }

        public Color GradientColor1 {
            get { return _gradientColor1; }
            set { _gradientColor1 = value; Invalidate(); }
        }

        public Color GradientColor2 {
            get { return _gradientColor2; }
            set { _gradientColor2 = value; Invalidate(); }
        }

        #endregion

        public JcProgressBar() {
            // SupportsTransparentBackColor lets BackColor be transparent.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void OnPaint(PaintEventArgs e) {
            using (Brush back = new SolidBrush(BackColor)) {
                e.Graphics.FillRectangle(back, ClientRectangle);
            }
            int range = _maximum - _minimum;
            // A range of zero or less gives an empty bar and 0% instead of dividing by zero.
            // Example: minimum 0, maximum 200 and value 50 give 0.25.
            double fraction = range > 0 ? (double)(_value - _minimum) / range : 0;
            // One pixel is left on each side for the border. Example: width 102 and fraction 0.25
            // give a bar 25 wide.
            int width = (int)((Width - 2) * fraction);
            // LinearGradientBrush throws on an empty rectangle, so an empty bar is not drawn.
            if (width > 0 && Height > 2) {
                Rectangle bar = new Rectangle(1, 1, width, Height - 2);
                using (Brush brush = new LinearGradientBrush(bar, _gradientColor1, _gradientColor2, _gradientMode)) {
                    e.Graphics.FillRectangle(brush, bar);
                }
            }
            if (_showPercent) {
                // The percent is rounded. Example: fraction 0.333 shows 33%.
                TextRenderer.DrawText(e.Graphics, string.Format("{0}%", (int)Math.Round(fraction * 100)), Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (_borderStyle != BorderStyle.None) {
                // Every style other than None draws the same single gray line.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            }
            base.OnPaint(e);
        }
    }
}
