using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// Direction of a gradient
    /// </summary>
    public enum ColorStyle {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Panel filled with a gradient from BeginColor to EndColor, optionally with rounded corners,
    /// showing an image and a text at its left.
    /// </summary>
    public class JcPanel : Panel {

        #region Private Variables

        private Color _beginColor = Color.White;
        private Color _endColor = Color.Gray;
        private ColorStyle _colorStyle = ColorStyle.Vertical;
        private bool _roundedCorner;
        private Image _image;

        #endregion

        #region Public Properties

        public Color BeginColor {
            get { return _beginColor; }
            set { _beginColor = value; Invalidate(); }
        }

        public Color EndColor {
            get { return _endColor; }
            set { _endColor = value; Invalidate(); }
        }

        public ColorStyle ColorStyle {
            get { return _colorStyle; }
            set { _colorStyle = value; Invalidate(); }
        }

        public bool RoundedCorner {
            get { return _roundedCorner; }
            set { _roundedCorner = value; Invalidate(); }
        }

        public Image Image {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        /// <summary>
        /// Panel hides Text from the designer. These attributes show it and save it.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        #endregion

        #region Constructors

        public JcPanel() {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e) {
            Rectangle rect = ClientRectangle;
            // A zero-sized panel paints nothing, not even base.OnPaint, because
            // LinearGradientBrush throws on an empty rectangle.
            if (rect.Width <= 0 || rect.Height <= 0) {
                return;
            }
            // Anti-aliasing smooths the rounded corners.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            LinearGradientMode mode = _colorStyle == ColorStyle.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
            using (Brush brush = new LinearGradientBrush(rect, _beginColor, _endColor, mode))
            using (GraphicsPath path = JcUtility.CreateRoundedRectanglePath(
                new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1), _roundedCorner ? 4 : 0)) {
                e.Graphics.FillPath(brush, path);
            }

            int x = Padding.Left;
            if (_image != null) {
                // The image is centred vertically at its own size, with a 2-pixel gap before the
                // text.
                e.Graphics.DrawImage(_image, x, (Height - _image.Height) / 2, _image.Width, _image.Height);
                x += _image.Width + 2;
            }
            if (!String.IsNullOrEmpty(Text)) {
                // The text takes the rest of the width up to the right padding. The top and bottom
                // padding are not used.
                Rectangle textRect = new Rectangle(x, 0, Width - x - Padding.Right, Height);
                TextRenderer.DrawText(e.Graphics, Text, Font, textRect, ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            base.OnPaint(e);
        }
    }
}
