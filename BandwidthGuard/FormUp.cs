/*
 * A borderless topmost strip with receive and send labels, whose text callers set through the
 * write-only Recv and Send properties. A left press on it or its labels starts a mouse move of the
 * FormFloat it was given, not of itself. A second press within the system double-click time calls
 * ShowMain on that float window's FormHide.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JcControl;

namespace BandwidthGuard
{
    public class FormUp : Form
    {
        private FormFloat _formFloat;
        private DateTime _lastClick = DateTime.MinValue;
        private int _doubleClickTime = Win32.GetDoubleClickTime();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblRecv;
        private System.Windows.Forms.Label lblSend;

        public string Recv
        {
            set
            {
                lblRecv.Text = value;
            }
        }

        public string Send
        {
            set
            {
                lblSend.Text = value;
            }
        }

        public FormUp(FormFloat formFloat)
        {
            InitializeComponent();
            _formFloat = formFloat;
        }

        /// <summary>
        /// Same 0x80 extended style bit that FormFloat adds.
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

        private void FormUp_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (DateTime.Now - _lastClick < new TimeSpan(0, 0, 0, 0, _doubleClickTime))
                    _formFloat.FormHide.ShowMain();
                else
                {
                    _lastClick = DateTime.Now;

                    //move the window by mouse
                    Win32.ReleaseCapture();
                    // Uses the float window's handle, so the system moves that window and not this
                    // strip.
                    Win32.SendMessage(_formFloat.Handle, 0X112, 0XF000 + 2, 0);
                }
            }
        }

        /// <summary>
        /// components stays null because InitializeComponent never creates it, so only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUp));
            this.lblRecv = new System.Windows.Forms.Label();
            this.lblSend = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblRecv
            // 
            this.lblRecv.BackColor = System.Drawing.Color.Transparent;
            this.lblRecv.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecv.ForeColor = System.Drawing.Color.White;
            this.lblRecv.Location = new System.Drawing.Point(43, 5);
            this.lblRecv.Name = "lblRecv";
            this.lblRecv.Size = new System.Drawing.Size(50, 12);
            this.lblRecv.TabIndex = 0;
            this.lblRecv.Text = "0K/S";
            this.lblRecv.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblRecv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormUp_MouseDown);
            // 
            // lblSend
            // 
            this.lblSend.BackColor = System.Drawing.Color.Transparent;
            this.lblSend.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSend.ForeColor = System.Drawing.Color.White;
            this.lblSend.Location = new System.Drawing.Point(113, 5);
            this.lblSend.Name = "lblSend";
            this.lblSend.Size = new System.Drawing.Size(50, 12);
            this.lblSend.TabIndex = 1;
            this.lblSend.Text = "0K/S";
            this.lblSend.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblSend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormUp_MouseDown);
            // 
            // FormUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(171, 24);
            this.Controls.Add(this.lblSend);
            this.Controls.Add(this.lblRecv);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormUp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormUp";
            this.TopMost = true;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormUp_MouseDown);
            this.ResumeLayout(false);
        }
    }
}
