/*
 * Builds the text of a small borderless, always-on-top popup from a StatInfo and sizes the window
 * to fit it. Assigning StatInfo stores it and calls LoadString, which writes the date, the
 * localized total line and two lists of processes into an auto-sized label. The label's
 * SizeChanged handler then resizes the form around the new text.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JcControl;
using static BandwidthGuard.NetTraffic;

namespace BandwidthGuard
{
    /// <summary>
    /// Popup beside a chart bar: the date, its total download and upload, and the top three
    /// downloading and uploading processes.
    /// </summary>
    public class FormStat : Form
    {
        private StatInfo _statInfo;
        private Label lblStat;

        public StatInfo StatInfo
        {
            get { return _statInfo; }
            set
            {
                _statInfo = value;
                LoadString();
            }
        }

        public FormStat()
        {
            lblStat = new Label();
            lblStat.AutoSize = true;
            lblStat.Location = new Point(6, 6);
            // The label sits at (6, 6), so adding 6 to its right and bottom edges keeps a 6 pixel
            // margin on every side; a 120 by 40 label gives a 132 by 52 client area.
            lblStat.SizeChanged += delegate { ClientSize = new Size(lblStat.Right + 6, lblStat.Bottom + 6); };
            Controls.Add(lblStat);
            BackColor = Color.LightYellow;
            Font = new Font("Tahoma", 9F);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }

        /// <summary>
        /// Shows the texts of the current language
        /// </summary>
        public void LoadString()
        {
            // Returns without touching the label until a StatInfo has been assigned.
            if (_statInfo == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine(_statInfo.Date);
            text.AppendLine(string.Format(JcLang.GetString("FormStat.Total"),
                Utility.GetTrafficString(_statInfo.Total.iRecvLen64), Utility.GetTrafficString(_statInfo.Total.iSendLen64)));
            AppendTop(text, JcLang.GetString("FormStat.MostDownload"), _statInfo.MostDownload, true);
            AppendTop(text, JcLang.GetString("FormStat.MostUpload"), _statInfo.MostUpload, false);
            // TrimEnd drops the line break left by the last AppendLine, which would otherwise add
            // an empty line at the bottom of the auto-sized label.
            lblStat.Text = text.ToString().TrimEnd();
        }

        private static void AppendTop(StringBuilder text, string caption, System.Collections.Generic.List<ProcessUsageInfo> puis, bool download)
        {
            // An empty or missing list adds nothing, not even its caption.
            if (puis == null || puis.Count == 0)
            {
                return;
            }
            text.AppendLine(caption);
            foreach (ProcessUsageInfo pui in puis)
            {
                // Only the file name of the process path is shown, with the received or sent
                // amount chosen by download.
                text.AppendLine(string.Format("  {0}  {1}", System.IO.Path.GetFileName(pui.strProcessName),
                    Utility.GetTrafficString(download ? pui.iRecvLen64 : pui.iSendLen64)));
            }
        }
    }
}
