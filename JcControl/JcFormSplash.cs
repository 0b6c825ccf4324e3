/*
 * Shows a borderless, centred form used either as a splash screen with a wait cursor or as an
 * About box that closes when clicked. When a background image is given, the form takes the image's
 * size. Callers create labels with CreateLabel or CreateLinkLabel, which add them to the form,
 * then register them with AddLabel so ArrangeLabels stacks them in one corner chosen by the
 * alignment. Arrangement runs on Load and again whenever text is changed through the indexer, so
 * labels registered after Load are placed on the next indexer write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

/// <summary>
/// JcSplash modes
/// </summary>
public enum SplashMode {
    Splash,
    About
}

namespace JcControl {
    /// <summary>
    /// JcSplash Form
    /// </summary>
    public class JcFormSplash:Form {
        #region Fields (5)

        private SplashMode _mode;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Index follows the order labels were passed to AddLabel; setting text rearranges all
        /// labels because right-aligned labels depend on their new width.
        /// </summary>
        public string this[int index] {
            get { return _labels[index].Text; }
            set { _labels[index].Text = value; ArrangeLabels(); }
        }

        private ContentAlignment _align = ContentAlignment.TopLeft;
        private List<Label> _labels = new List<Label>();
        /// <summary>
        /// Margins and row spacing are static, so they are shared by every instance.
        /// </summary>
        private static int _marginX = 8;
        private static int _marginY = 8;
        private static int _rowSpacing = 18;

        #endregion Fields

        #region Constructors (5)

        public JcFormSplash(SplashMode mode, ContentAlignment align, Image image) {
            InitializeComponent();

            if (image != null) {
                // The image size replaces the designer's 292x273 client size, and the form has no
                // border, so the image fills the form.
                this.Size = image.Size;
                this.BackgroundImage = image;
            }

            _mode = mode;
            _align = align;

            if (mode == SplashMode.About) {
                // Only About mode closes on click; splash mode shows a wait cursor instead and
                // must be closed by the caller.
                this.Click += new EventHandler(JcSplash_Click);
            }
            else {
                this.Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// The shorter constructors all chain here with defaults of Splash mode, TopLeft alignment
        /// and no image.
        /// </summary>
        public JcFormSplash(SplashMode mode, ContentAlignment align):
            this(mode, align, null) {
        }

        public JcFormSplash(Image image):
            this(SplashMode.Splash, ContentAlignment.TopLeft, image) {
        }

        public JcFormSplash(SplashMode mode, Image image):
            this(mode, ContentAlignment.TopLeft, image) {
        }

        public JcFormSplash(ContentAlignment align, Image image):
            this(SplashMode.Splash, align, image) {
        }

        public JcFormSplash(SplashMode mode):
            this(mode, ContentAlignment.TopLeft, null) {
        }

        public JcFormSplash(ContentAlignment align):
            this(SplashMode.Splash, align, null) {
        }

        public JcFormSplash():
            this(SplashMode.Splash, ContentAlignment.TopLeft, null) {
        }

        #endregion Constructors

        #region Methods (5)
        public Label CreateLabel(string text) {
            Label label = new Label();
            label.AutoSize = true;
            label.BackColor = Color.Transparent;
            label.Text = text;

            // Adding to Controls makes the label visible but does not register it for arrangement;
            // AddLabel does that.
            this.Controls.Add(label);
            return label;
        }

        public LinkLabel CreateLinkLabel(string text) {
            LinkLabel label = new LinkLabel();
            label.AutoSize = true;
            label.BackColor = Color.Transparent;
            label.Text = text;
            label.TabStop = false;
            // Clicking the link passes the label's whole text to Process.Start, so the text should
            // be something the shell can open.
            label.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);

            this.Controls.Add(label);
            return label;
        }

        public void AddLabel(Label label) {
            // Registration order sets the row order and the indexer's index; the same label can be
            // added more than once.
            _labels.Add(label);
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LinkLabel link = sender as LinkLabel;
            System.Diagnostics.Process.Start(link.Text);
        }

        // Close form when clicked
        private void JcSplash_Click(object sender, EventArgs e) {
            Close();
        }

        private void JcSplashForm_Load(object sender, EventArgs e) {
            ArrangeLabels();
        }

        /// <summary>
        /// Rows are a fixed 18 pixels apart whatever the label height; with 3 labels at TopLeft the
        /// tops are 8, 26 and 44.
        /// </summary>
        private void ArrangeLabels() {
            switch (_align) {
                case ContentAlignment.TopLeft:
                    for (int n = 0; n < _labels.Count; n++) {
                        Label label = _labels[n];
                        label.Left = _marginX;
                        label.Top = _marginY + _rowSpacing * n;
                    }
                    break;
                case ContentAlignment.BottomLeft:
                    for (int n = 0; n < _labels.Count; n++) {
                        Label label = _labels[n];
                        label.Left = _marginX;
                        // Bottom alignment counts rows up from the last label, whose bottom edge
                        // sits 8 pixels above the form's bottom; the first of 3 labels has its top
                        // at Height - 44 - its height.
                        label.Top = Height - (_marginY + _rowSpacing * (_labels.Count - n - 1)) - label.Height;
                    }
                    break;
                case ContentAlignment.TopRight:
                    for (int n = 0; n < _labels.Count; n++) {
                        Label label = _labels[n];
                        // Right alignment puts each label's right edge 8 pixels inside the form,
                        // so it uses the label's current auto-sized width.
                        label.Left = Width - _marginX - label.Width;
                        label.Top = _marginY + _rowSpacing * n;
                    }
                    break;
                case ContentAlignment.BottomRight:
                    for (int n = 0; n < _labels.Count; n++) {
                        Label label = _labels[n];
                        label.Left = Width - _marginX - label.Width;
                        label.Top = Height - (_marginY + _rowSpacing * (_labels.Count - n - 1)) - label.Height;
                    }
                    break;
            }
            // Alignments other than the four corners leave labels where they are but still
            // repaint.
            Refresh();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // JcSplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JcFormSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JcSplashForm";
            this.Load += new System.EventHandler(this.JcSplashForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion Methods
    }
}
