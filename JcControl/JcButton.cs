/*
 * Draws a button-like control as an optional image followed by optional text, choosing the image
 * from mouse, pressed and checked state. The mouse and click overrides only flip the _over and
 * _pressed flags and invalidate, so OnPaint does all the image selection. The Image, Text and
 * AutoSize setters call AdjustSize, which can recompute Width from the scaled image and the
 * measured text and then repaints. ScaleControl records the scale factor that both OnPaint and
 * AdjustSize apply to image dimensions, so images follow the form's auto-scaling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace JcControl {
    #region Class - JcButton

    /// <summary>
    /// Complete JcButton control.
    /// </summary>
    public class JcButton : Control {

        #region Public Constants
        /// <summary>
        /// Pixel gap between the image and the text, used both in OnPaint's layout and in
        /// AdjustSize's width.
        /// </summary>
        public const int InnerPadding = 2;
        #endregion

        #region Private Variables (5)

        /// <summary>
        /// When true, AdjustSize sets Width to fit the content; Height is never changed by this
        /// control.
        /// </summary>
        private Boolean _autoSize = true;
        private bool _checked;
        /// <summary>
        /// Set between mouse down and mouse up or click; gives HoverImage the highest priority in
        /// OnPaint.
        /// </summary>
        private bool _pressed;
        /// <summary>
        /// Set between mouse enter and leave; selects OverImage when one is assigned.
        /// </summary>
        private bool _over;
        private Image _image;
        private Image _checkedImage;
        private Image _disableImage;
        private Image _hoverImage;
        private Image _overImage;
        /// <summary>
        /// Last factor passed to ScaleControl, replacing the previous one; starts at 1 so images
        /// draw at native size until scaling happens.
        /// </summary>
        private SizeF _scaleFactor = new SizeF(1F, 1F);
        private System.ComponentModel.IContainer components;
        #endregion Private Variables

        #region Public Properties (5)

        /// <summary>
        /// AutoSize property
        /// </summary>
        [Browsable(true)]
        public override Boolean AutoSize {
            get { return _autoSize; }
            // Turning AutoSize on resizes at once; turning it off keeps the current width but
            // still repaints.
            set { _autoSize = value; AdjustSize(); }
        }

        /// <summary>
        /// Checked property
        /// </summary>
        public bool Checked {
            get { return _checked; }
            // Refresh repaints synchronously so the checked image shows immediately.
            set { _checked = value; Refresh(); }
        }

        /// <summary>
        /// Gets/sets Image property
        /// </summary>
        public Image Image {
            get { return _image; }
            // Resizing here lets the width follow the new image when AutoSize is on.
            set { _image = value; AdjustSize(); }
        }

        /// <summary>
        /// Gets/sets Image to use when checked is true
        /// </summary>
        public Image CheckedImage {
            get { return _checkedImage; }
            set { _checkedImage = value; }
        }

        /// <summary>
        /// Gets/sets Image to draw when disabled
        /// </summary>
        public Image DisableImage {
            get { return _disableImage; }
            set { _disableImage = value; }
        }

        /// <summary>
        /// Gets/sets Image to use when control is clicked
        /// </summary>
        public Image HoverImage {
            get { return _hoverImage; }
            set { _hoverImage = value; }
        }

        /// <summary>
        /// Gets/sets Image to use when mouse is over control
        /// </summary>
        public Image OverImage {
            get { return _overImage; }
            set { _overImage = value; }
        }

        /// <summary>
        /// Text property
        /// </summary>
        public override String Text {
            get { return base.Text; }
            // Text changes also change the measured width, so the control is resized.
            set { base.Text = value; AdjustSize(); }
        }
        #endregion Public Properties

        #region Constructors (5)

        /// <summary>
        /// Constructor
        /// </summary>
        public JcButton() {
            InitializeComponent();

            // Double buffering and painting only in WM_PAINT avoid flicker, and ResizeRedraw
            // repaints the whole control after any resize.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // This style must be set before the next line; WinForms rejects a transparent
            // BackColor on a control without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            BackColor = Color.Transparent;
            // Creates a regular-style copy of the inherited font.
            Font = new Font(Font, FontStyle.Regular);
        }

        #endregion Constructors

        #region Menu Event Handlers (5)

        protected override void OnPaint(PaintEventArgs pe) {
            // background
            using (Brush brush = new SolidBrush(BackColor)) {
                // With a transparent BackColor this fill lets the parent show through.
                pe.Graphics.FillRectangle(brush, ClientRectangle);
            }

            // Content area is the client area shrunk by Padding; for example, a 100x30 client with
            // Padding 4 gives a 92x22 rectangle at (4,4).
            Rectangle contents = new Rectangle(
                ClientRectangle.X + Padding.Left, ClientRectangle.Y + Padding.Top,
                 ClientRectangle.Width - Padding.Horizontal, ClientRectangle.Height - Padding.Vertical);

            // Later checks override earlier ones, so priority is pressed over checked over
            // mouse-over over the plain image; a state whose image is null falls back to the
            // previous choice.
            Image img = _image;

            if (_over && _overImage != null) {
                img = _overImage;
            }

            if (_checked && _checkedImage != null) {
                img = _checkedImage;
            }

            if (_pressed && _hoverImage != null) {
                img = _hoverImage;
            }

            if (img != null) {
                if (Enabled) {
                    pe.Graphics.DrawImage(img, contents.X, contents.Y, (int)(img.Width * _scaleFactor.Width), (int)(img.Height * _scaleFactor.Height));
                }
                else if (_disableImage != null) {
                    // DisableImage is drawn at the scaled size of the image chosen above, not at
                    // its own size.
                    pe.Graphics.DrawImage(_disableImage, contents.X, contents.Y, (int)(img.Width * _scaleFactor.Width), (int)(img.Height * _scaleFactor.Height));
                }
                else {
                    // Without a DisableImage, WinForms renders a greyed version of the chosen
                    // image at its own size.
                    ControlPaint.DrawImageDisabled(pe.Graphics, img, contents.X, contents.Y, BackColor);
                }

                // Text starts after the scaled image plus InnerPadding; for a 32px image at scale
                // 1.25 the text moves 40 + 2 = 42 pixels right.
                contents = new Rectangle(
                    contents.X + (int)(img.Width * _scaleFactor.Width) + InnerPadding, contents.Y,
                    contents.Width - (int)(img.Width * _scaleFactor.Width) - InnerPadding, contents.Height);
            }

            if (!String.IsNullOrEmpty(Text)) {
                StringFormat stringFormat = new StringFormat();
                stringFormat.Trimming = StringTrimming.None;
                stringFormat.Alignment = StringAlignment.Near;
                // Text is left-aligned and vertically centred within the remaining content
                // rectangle.
                stringFormat.LineAlignment = StringAlignment.Center;

                using (stringFormat)
                using (Brush brush = new SolidBrush(ForeColor)) {
                    if (Enabled) {
                        pe.Graphics.DrawString(
                            Text, Font,
                            brush, contents, stringFormat);
                    }
                    else {
                        ControlPaint.DrawStringDisabled(
                            pe.Graphics,
                            Text, Font, BackColor, contents, stringFormat);
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // The pressed state selects HoverImage. Mouse up and click both clear it.
            _pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            _pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }
        protected override void OnClick(EventArgs e) {
            // Clearing the flag here as well ensures the pressed image is gone after a click is
            // handled.
            _pressed = false;
            Invalidate();
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e) {
            _over = true;
            Invalidate();
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e) {
            _over = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            // Stored before the base call so later painting and sizing use the new factor.
            _scaleFactor = factor;
            base.ScaleControl(factor, specified);
        }

        #endregion

        #region Private Helper Methods (5)

        /// <summary>
        /// Synchronize size of control with size of image.
        /// </summary>
        private void AdjustSize() {
            // Width is the scaled image width plus the measured text width plus
            // Padding.Horizontal, InnerPadding and one extra pixel; for a 32px image at scale
            // 1.25, text measuring 60 and padding 2 on each side: 40 + 60 + 4 + 2 + 1 = 107.
            if (_autoSize) {
                using (Graphics graphics = CreateGraphics()) {
                    if (String.IsNullOrEmpty(Text)) {
                        if (_image == null) {
                            // With neither text nor image the control collapses to zero width.
                            Width = 0;
                        }
                        else {
                            Width = (int)(_image.Width * _scaleFactor.Width);
                        }
                    }
                    else {
                        // MeasureString returns a SizeF; ToSize rounds it to whole pixels.
                        Size size = graphics.MeasureString(Text, Font).ToSize();
                        if (_image != null) {
                            Width = (int)(_image.Width * _scaleFactor.Width) + size.Width
                                + Padding.Horizontal + InnerPadding + 1;
                        }
                        else {
                            Width = size.Width + Padding.Horizontal + 1;
                        }
                    }
                }
            }
            // Runs even when AutoSize is off so property changes are repainted.
            Refresh();
        }
        #endregion


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Releases the designer's component container; the images are set by callers and are
            // not disposed here.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }

    #endregion
}
