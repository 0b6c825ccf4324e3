/*
 * Shows a small borderless, topmost window with receive and send speed labels, and blinks a
 * download and an upload icon a number of times that depends on how fast each direction is
 * running. Traffic arrives through the TrafficData event of the FormHide given to the constructor.
 * Summary records update the labels and pick blink counts from FlickerConfig.xml, and tDownload
 * and tUpload play those counts out by toggling the icons. tHover polls the cursor to show a
 * FormDetail popup after the pointer rests over the window, and to hide it once the pointer has
 * left both windows for the hover time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using JcControl;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace BandwidthGuard
{
    public class FormFloat : Form
    {
        /// <summary>
        /// Owner that supplies the traffic event, the context menu, the position config and
        /// ShowMain; it is set once in the constructor.
        /// </summary>
        private FormHide _formHide;
        /// <summary>
        /// The Opacity setter writes through to this popup, so the popup must exist before Opacity
        /// is assigned on this form.
        /// </summary>
        private FormDetail _formDetail;
        /// <summary>
        /// Popup visibility seen at the previous tHover tick; when it changes, the hover start
        /// point and time are reset so the new state waits its own full delay.
        /// </summary>
        private bool _lastVisible;
        /// <summary>
        /// Rounded visible area computed in Resize; ShowDetail places the popup against it in
        /// screen coordinates, so it stays empty until Resize has run.
        /// </summary>
        private Rectangle _innerBounds;
        /// <summary>
        /// Time of the last left press that was not taken as a double-click; MinValue means the
        /// first press can never count as one.
        /// </summary>
        private DateTime _lastClick = DateTime.MinValue;
        /// <summary>
        /// System double-click interval in milliseconds, read once when the form is constructed.
        /// </summary>
        private int _doubleClickTime = Win32.GetDoubleClickTime();
        /// <summary>
        /// Cursor position and time at which the current hover or leave delay started; tHover_Tick
        /// restarts them whenever the cursor moves more than 4 pixels on either axis.
        /// </summary>
        private Point _lastPos = Point.Empty;
        private DateTime _lastTime = DateTime.Now;
        /// <summary>
        /// Remaining blink cycles for each icon; one cycle is one show tick plus one hide tick, and
        /// the count drops on the hide tick.
        /// </summary>
        private int _flickerDownload;
        private int _flickerUpload;
        private FlickerConfig _flickerConfig;
        private SizeF _scaleFactor = new SizeF(1F, 1F);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSend;
        private System.Windows.Forms.Label lblRecv;
        private System.Windows.Forms.Timer tHover;
        private System.Windows.Forms.PictureBox pbDownload;
        private System.Windows.Forms.PictureBox pbUpload;
        private System.Windows.Forms.Timer tDownload;
        private System.Windows.Forms.Timer tUpload;

        /// <summary>
        /// Hides the base property, so only a set made through a FormFloat reference also changes
        /// the popup; a set made through a plain Form reference changes this window alone.
        /// </summary>
        public new double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                _formDetail.Opacity = value;
            }
        }

        public FormHide FormHide
        {
            get { return _formHide; }
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the labels and timers the traffic handler
        /// touches, and the flicker config must be loaded before the handler is subscribed. If
        /// FlickerConfig.xml is missing or malformed, the exception leaves the constructor.
        /// </summary>
        public FormFloat(FormHide formHide)
        {
            JcUtility.Log("Begin FormFloat() ...");
            this._formHide = formHide;

            InitializeComponent();

            ContextMenuStrip = _formHide.Cms;
            ReadFlickerConfig();
            _formHide.TrafficData += new TrafficDataHandler(_formHide_TrafficData);
            _formDetail = new FormDetail(_formHide, this);

            JcUtility.Log("End FormFloat().");
        }

        /// <summary>
        /// Records the DPI factor that Resize uses for its margins. It stays 1 until scaling has
        /// run with another factor.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _scaleFactor = factor;

            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Only summary records are handled. For each direction with a positive speed, items are
        /// checked in file order, and the first whose Speed is -1 or whose Speed × 1000 exceeds the
        /// rate sets the blink count. Example: items (100,1), (500,3), (-1,5) and a rate of 250000
        /// give 3. If nothing matches, the previous count stays. The new count replaces any blinks
        /// still pending. A running timer keeps its current interval. A zero rate clears the count,
        /// stops the timer and hides the icon.
        /// </summary>
        void _formHide_TrafficData(object sender, TrafficDataEventArgs e)
        {
            if (e.Data.iType == NetTraffic.PROCESSUSAGEINFOTYPE_SUMMARY)
            {
                lblRecv.Text = Utility.GetShortSpeedString(e.Data.fRecvSpeed);
                lblSend.Text = Utility.GetShortSpeedString(e.Data.fSendSpeed);

                if (e.Data.fRecvSpeed > 0)
                {
                    foreach (FlickerConfigItem item in _flickerConfig.DownloadConfig)
                    {
                        if (item.Speed == -1 || e.Data.fRecvSpeed < item.Speed * 1000)
                        {
                            _flickerDownload = item.Count;
                            if (!tDownload.Enabled)
                                tDownload.Enabled = true;
                            break;
                        }
                    }
                }
                else
                {
                    _flickerDownload = 0;
                    tDownload.Enabled = false;
                    pbDownload.Visible = false;
                }

                if (e.Data.fSendSpeed > 0)
                {
                    foreach (FlickerConfigItem item in _flickerConfig.UploadConfig)
                    {
                        if (item.Speed == -1 || e.Data.fSendSpeed < item.Speed * 1000)
                        {
                            _flickerUpload = item.Count;
                            if (!tUpload.Enabled)
                                tUpload.Enabled = true;
                            break;
                        }
                    }
                }
                else
                {
                    _flickerUpload = 0;
                    tUpload.Enabled = false;
                    pbUpload.Visible = false;
                }
            }
        }

        /// <summary>
        /// Adds the 0x80 extended style bit to each native window created for this form.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80;
                return cp;
            }
        }

        /// <summary>
        /// Hover polling starts only after load; no Interval is set for tHover, so it ticks at the
        /// Timer default of 100 ms.
        /// </summary>
        private void FormFloat_Load(object sender, EventArgs e)
        {
            JcUtility.Log("Begin FormFloat_Load ...");
            tHover.Enabled = true;
            JcUtility.Log("End FormFloat_Load.");
        }

        /// <summary>
        /// Removing a freshly built delegate works because delegate removal matches on target and
        /// method, not on the instance.
        /// </summary>
        private void FormFloat_FormClosing(object sender, FormClosingEventArgs e)
        {
            _formHide.TrafficData -= new TrafficDataHandler(_formHide_TrafficData);
            _formDetail.Hide();
            _formDetail.Close();
            tHover.Enabled = false;
        }

        /// <summary>
        /// The labels forward their MouseDown here, so a press on them acts like a press on the
        /// form. A second left press within the double-click time opens the main window. Otherwise
        /// the press time is recorded and the message is sent to start the mouse move. The position
        /// check relies on SendMessage returning only after that move ends: an unchanged cursor
        /// means a plain click, which shows the popup.
        /// </summary>
        private void FormFloat_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (DateTime.Now - _lastClick < new TimeSpan(0, 0, 0, 0, _doubleClickTime))
                    _formHide.ShowMain();
                else
                {
                    _lastClick = DateTime.Now;

                    Point oldPos = Cursor.Position;

                    //move the window by mouse
                    Win32.ReleaseCapture();
                    Win32.SendMessage(Handle, 0X112, 0XF000 + 2, 0);

                    //if don't move the mouse, consider as left click
                    if (oldPos == Cursor.Position)
                        ShowDetail();
                }
            }
        }

        #region detail

        /// <summary>
        /// While the popup is visible, being over either window refreshes the timestamp, and the
        /// popup hides once the cursor has been outside both for longer than Config.HoverTime.
        /// While it is hidden, the cursor must stay inside this window within 4 pixels of the start
        /// point for longer than HoverTime. With the default 100 ms tick and a HoverTime of 500,
        /// the popup appears on the first tick after 500 ms of resting.
        /// </summary>
        private void tHover_Tick(object sender, EventArgs e)
        {
            bool visible = _formDetail.Visible;

            Point pos = Cursor.Position;
            DateTime time = DateTime.Now;

            // Covers changes made elsewhere, such as a click calling ShowDetail or a move calling
            // HideDetail, so they are not undone on the next tick.
            if (_lastVisible != visible)
            {
                _lastVisible = visible;
                _lastPos = pos;
                _lastTime = time;
            }

            #region Hide detail

            if (visible)
            {
                if (Bounds.Contains(pos) || _formDetail.Bounds.Contains(pos))
                    _lastTime = time;
                else
                {
                    if (time - _lastTime > new TimeSpan(0, 0, 0, 0, Config.HoverTime))
                        HideDetail();
                }
                return;
            }

            #endregion

            #region Show detail

            //mouse in form rectangle
            if (Bounds.Contains(pos) && Math.Abs(pos.X - _lastPos.X) <= 4 && Math.Abs(pos.Y - _lastPos.Y) <= 4)
            {
                //mouse hover on it
                if (time - _lastTime > new TimeSpan(0, 0, 0, 0, Config.HoverTime))
                    ShowDetail();
            }
            else
            {
                // Leaving the window or moving more than 4 pixels restarts the hover delay from
                // here.
                _lastPos = pos;
                _lastTime = time;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Margins and corner radius scale with the DPI factor. At factor 1 with the 156×33
        /// designed size, the inner area is (6, 5, 144, 23) with radius 5, and the Region clips
        /// everything outside it.
        /// </summary>
        private void FormFloat_Resize(object sender, EventArgs e)
        {
            _innerBounds = new Rectangle((int)(6 * _scaleFactor.Width), (int)(5 * _scaleFactor.Height), Width - (int)(12 * _scaleFactor.Width), Height - (int)(10 * _scaleFactor.Height));
            GraphicsPath path = JcUtility.CreateRoundedRectanglePath(_innerBounds, (int)(5 * _scaleFactor.Width));
            Region = new Region(path);
        }

        /// <summary>
        /// Saves the position on every move event and hides the popup, because the popup was placed
        /// relative to the old position.
        /// </summary>
        private void FormFloat_Move(object sender, EventArgs e)
        {
            _formHide.Config.FloatX = Left;
            _formHide.Config.FloatY = Top;

            HideDetail();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            _formHide.Close();
        }

        #region SetBitmap

        /// <summary>
        /// 255 is full constant alpha, so only the bitmap's own per-pixel alpha makes it
        /// translucent.
        /// </summary>
        public void SetBitmap(Bitmap bitmap)
        {
            SetBitmap(bitmap, 255);
        }

        /// <summary>
        /// Pushes the bitmap to the screen at the current Left/Top through UpdateLayeredWindow,
        /// with per-pixel alpha scaled by opacity. Any format other than 32bpp ARGB throws
        /// ApplicationException before any handle is taken.
        /// </summary>
        public void SetBitmap(Bitmap bitmap, byte opacity)
        {
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
                throw new ApplicationException("The bitmap must be 32ppp with alpha-channel.");

            // The ideia of this is very simple,
            // 1. Create a compatible DC with screen;
            // 2. Select the bitmap with 32bpp with alpha-channel in the compatible DC;
            // 3. Call the UpdateLayeredWindow.

            IntPtr screenDc = Win32.GetDC(IntPtr.Zero);
            IntPtr memDc = Win32.CreateCompatibleDC(screenDc);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr oldBitmap = IntPtr.Zero;

            try
            {
                // Transparent black is the background passed for the GDI copy.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));  // grab a GDI handle from this GDI+ bitmap
                oldBitmap = Win32.SelectObject(memDc, hBitmap);

                Win32.Size size = new Win32.Size(bitmap.Width, bitmap.Height);
                Win32.Point pointSource = new Win32.Point(0, 0);
                Win32.Point topPos = new Win32.Point(Left, Top);
                Win32.BLENDFUNCTION blend = new Win32.BLENDFUNCTION();
                blend.BlendOp = Win32.AC_SRC_OVER;
                blend.BlendFlags = 0;
                blend.SourceConstantAlpha = opacity;
                blend.AlphaFormat = Win32.AC_SRC_ALPHA;

                Win32.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0, ref blend, Win32.ULW_ALPHA);
            }
            finally
            {
                Win32.ReleaseDC(IntPtr.Zero, screenDc);
                // The old bitmap is selected back before the handle is deleted, because a bitmap
                // still selected into a DC cannot be deleted; the screen DC and memory DC are
                // released in every case.
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDc, oldBitmap);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.DeleteDC(memDc);
            }
        }

        #endregion

        #region show/hide detail

        /// <summary>
        /// Horizontally, the popup's left edge matches the inner area's left edge if the popup fits
        /// before the screen's right edge; otherwise its right edge matches the inner area's right
        /// edge. Example: screen right 1920, inner area 1700 to 1844, popup width 300: 220 is not
        /// more than 300, so left becomes 1544. Vertically, the popup goes above the area with
        /// Config.DetailPadding if there is room, and below it otherwise.
        /// </summary>
        public void ShowDetail()
        {
            Rectangle rectScreen = Screen.GetBounds(this);
            Rectangle rectBorder = RectangleToScreen(_innerBounds);
            int taskbarHeight = JcUtility.GetTaskbarHeight();

            int leftDetail, topDetail;

            if (rectScreen.Right - rectBorder.Left > _formDetail.Width)
                leftDetail = rectBorder.Left;
            else
                leftDetail = rectBorder.Right - _formDetail.Width;

            if (rectBorder.Top - rectScreen.Top > _formDetail.Height + Config.DetailPadding)
                topDetail = rectBorder.Top - _formDetail.Height - Config.DetailPadding;
            else
                topDetail = rectBorder.Bottom + Config.DetailPadding;

            _formDetail.Location = new Point(leftDetail, topDetail);
            _formDetail.Show();
        }

        public void HideDetail()
        {
            _formDetail.Hide();
        }

        #endregion

        /// <summary>
        /// A tick that shows the icon waits ShowSpan before the next one; a tick that hides it uses
        /// up a cycle and then waits HideSpan or stops. With a count of 2 the ticks go show, hide,
        /// show, hide, then stop with the icon hidden. The first tick uses the default 100 ms
        /// interval.
        /// </summary>
        private void tDownload_Tick(object sender, EventArgs e)
        {
            if (_flickerDownload > 0)
            {
                pbDownload.Visible = !pbDownload.Visible;
                if (pbDownload.Visible)
                {
                    tDownload.Interval = _flickerConfig.ShowSpan;
                }
                else
                {
                    _flickerDownload--;
                    if (_flickerDownload == 0)
                        tDownload.Enabled = false;
                    else
                        tDownload.Interval = _flickerConfig.HideSpan;
                }
            }
        }

        /// <summary>
        /// Same blink cycle as tDownload_Tick, driven by _flickerUpload.
        /// </summary>
        private void tUpload_Tick(object sender, EventArgs e)
        {
            if (_flickerUpload > 0)
            {
                pbUpload.Visible = !pbUpload.Visible;
                if (pbUpload.Visible)
                {
                    tUpload.Interval = _flickerConfig.ShowSpan;
                }
                else
                {
                    _flickerUpload--;
                    if (_flickerUpload == 0)
                        tUpload.Enabled = false;
                    else
                        tUpload.Interval = _flickerConfig.HideSpan;
                }
            }
        }

        /// <summary>
        /// Root attributes showSpan and hideSpan give the intervals in milliseconds, and each
        /// download/config or upload/config element gives speed and count. XmlResolver is null, so
        /// external resources are not resolved. A missing attribute parses as an empty string and
        /// throws FormatException. No config elements means no blinking, but the labels still
        /// update.
        /// </summary>
        private void ReadFlickerConfig()
        {
            string dir = JcUtility.GetAppDir();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(dir, "FlickerConfig.xml"));
            _flickerConfig = new FlickerConfig();
            _flickerConfig.ShowSpan = Int32.Parse(doc.DocumentElement.GetAttribute("showSpan"));
            _flickerConfig.HideSpan = Int32.Parse(doc.DocumentElement.GetAttribute("hideSpan"));

            _flickerConfig.DownloadConfig = new List<FlickerConfigItem>();
            FlickerConfigItem cfgItem;
            foreach (XmlElement ele in doc.DocumentElement.SelectNodes("download/config"))
            {
                cfgItem = new FlickerConfigItem();
                cfgItem.Speed = Int32.Parse(ele.GetAttribute("speed"));
                cfgItem.Count = Int32.Parse(ele.GetAttribute("count"));
                _flickerConfig.DownloadConfig.Add(cfgItem);
            }

            _flickerConfig.UploadConfig = new List<FlickerConfigItem>();
            foreach (XmlElement ele in doc.DocumentElement.SelectNodes("upload/config"))
            {
                cfgItem = new FlickerConfigItem();
                cfgItem.Speed = Int32.Parse(ele.GetAttribute("speed"));
                cfgItem.Count = Int32.Parse(ele.GetAttribute("count"));
                _flickerConfig.UploadConfig.Add(cfgItem);
            }
        }

        /// <summary>
        /// components owns the three timers; the popup is not in it and is closed in FormClosing
        /// instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// None of the timers gets an Interval here, and the two labels route their MouseDown to
        /// the form's handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFloat));
            this.lblSend = new System.Windows.Forms.Label();
            this.lblRecv = new System.Windows.Forms.Label();
            this.tHover = new System.Windows.Forms.Timer(this.components);
            this.pbDownload = new System.Windows.Forms.PictureBox();
            this.pbUpload = new System.Windows.Forms.PictureBox();
            this.tDownload = new System.Windows.Forms.Timer(this.components);
            this.tUpload = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpload)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSend
            // 
            this.lblSend.BackColor = System.Drawing.Color.Transparent;
            this.lblSend.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSend.ForeColor = System.Drawing.Color.White;
            this.lblSend.Location = new System.Drawing.Point(103, 11);
            this.lblSend.Name = "lblSend";
            this.lblSend.Size = new System.Drawing.Size(41, 12);
            this.lblSend.TabIndex = 3;
            this.lblSend.Text = "0K/S";
            this.lblSend.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblSend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormFloat_MouseDown);
            // 
            // lblRecv
            // 
            this.lblRecv.BackColor = System.Drawing.Color.Transparent;
            this.lblRecv.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecv.ForeColor = System.Drawing.Color.White;
            this.lblRecv.Location = new System.Drawing.Point(47, 11);
            this.lblRecv.Name = "lblRecv";
            this.lblRecv.Size = new System.Drawing.Size(41, 12);
            this.lblRecv.TabIndex = 2;
            this.lblRecv.Text = "0K/S";
            this.lblRecv.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblRecv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormFloat_MouseDown);
            // 
            // tHover
            // 
            this.tHover.Tick += new System.EventHandler(this.tHover_Tick);
            // 
            // pbDownload
            // 
            this.pbDownload.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbDownload.BackgroundImage")));
            this.pbDownload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbDownload.Location = new System.Drawing.Point(34, 9);
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(13, 13);
            this.pbDownload.TabIndex = 4;
            this.pbDownload.TabStop = false;
            this.pbDownload.Visible = false;
            // 
            // pbUpload
            // 
            this.pbUpload.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbUpload.BackgroundImage")));
            this.pbUpload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbUpload.Location = new System.Drawing.Point(89, 10);
            this.pbUpload.Name = "pbUpload";
            this.pbUpload.Size = new System.Drawing.Size(14, 13);
            this.pbUpload.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbUpload.TabIndex = 5;
            this.pbUpload.TabStop = false;
            this.pbUpload.Visible = false;
            // 
            // tDownload
            // 
            this.tDownload.Tick += new System.EventHandler(this.tDownload_Tick);
            // 
            // tUpload
            // 
            this.tUpload.Tick += new System.EventHandler(this.tUpload_Tick);
            // 
            // FormFloat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(156, 33);
            this.Controls.Add(this.pbUpload);
            this.Controls.Add(this.pbDownload);
            this.Controls.Add(this.lblSend);
            this.Controls.Add(this.lblRecv);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormFloat";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormFloat_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormFloat_MouseDown);
            this.Move += new System.EventHandler(this.FormFloat_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFloat_FormClosing);
            this.Resize += new System.EventHandler(this.FormFloat_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpload)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
