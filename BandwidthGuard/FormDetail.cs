/*
 * Shows a borderless, always-on-top list of the busiest running processes, sized to hold
 * Config.DetailCount rows. It subscribes to FormHide's TrafficData event and redraws only when a
 * round's end record arrives, reading FormHide.AllPuis at that moment. The handler is removed when
 * the form closes, so FormHide stops calling into the closed form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JcControl;
using static BandwidthGuard.NetTraffic;

namespace BandwidthGuard
{
    /// <summary>
    /// Panel beside the floating widget: the running processes with the highest speed (name,
    /// download, upload), refreshed at the end of each collector round.
    /// </summary>
    public class FormDetail : Form
    {
        private FormHide _formHide;
        private FormFloat _formFloat;
        private ListView lvDetail;

        public FormDetail(FormHide formHide, FormFloat formFloat)
        {
            _formHide = formHide;
            _formFloat = formFloat;

            lvDetail = new ListView();
            lvDetail.View = View.Details;
            lvDetail.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvDetail.FullRowSelect = true;
            lvDetail.Dock = DockStyle.Fill;
            lvDetail.Columns.Add("", 140);
            lvDetail.Columns.Add("", 70, HorizontalAlignment.Right);
            lvDetail.Columns.Add("", 70, HorizontalAlignment.Right);
            Controls.Add(lvDetail);
            Font = new Font("Tahoma", 8.25F);
            // The height is a fixed 22 pixels plus 17 per row. With DetailCount 5 the client area
            // is 284 x 107.
            ClientSize = new Size(284, 22 + 17 * Config.DetailCount);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            LoadString();

            _formHide.TrafficData += new TrafficDataHandler(_formHide_TrafficData);
            // A new delegate over the same method and target compares equal to the one added
            // above, so this removes it.
            FormClosed += delegate { _formHide.TrafficData -= new TrafficDataHandler(_formHide_TrafficData); };
        }

        public void LoadString()
        {
            lvDetail.Columns[0].Text = JcLang.GetString("FormDetail.chName.Text");
            lvDetail.Columns[1].Text = JcLang.GetString("FormDetail.chRecv.Text");
            lvDetail.Columns[2].Text = JcLang.GetString("FormDetail.chSend.Text");
        }

        private void _formHide_TrafficData(object sender, TrafficDataEventArgs e)
        {
            // Records arrive one at a time inside ReadTrafficFile, and HandleRecord runs before
            // the event is raised. Waiting for the end record therefore builds the list once per
            // round, after EndRound has updated AllPuis.
            if (e.Data.iType == PROCESSUSAGEINFOTYPE_END)
            {
                RefreshDetail();
            }
        }

        /// <summary>
        /// The Config.DetailCount running processes with the highest speed
        /// </summary>
        private void RefreshDetail()
        {
            List<ProcessUsageInfo> puis = new List<ProcessUsageInfo>();
            foreach (ProcessUsageInfo pui in _formHide.AllPuis.Values)
            {
                // Process id 0 marks the entries EndRound made for closed processes, and these are
                // left out.
                if (pui.iProcessID != 0)
                {
                    puis.Add(pui);
                }
            }
            // Sorts descending by download plus upload speed. For example, 30 + 10 sorts before 25
            // + 5.
            puis.Sort((a, b) => (b.fRecvSpeed + b.fSendSpeed).CompareTo(a.fRecvSpeed + a.fSendSpeed));
            lvDetail.BeginUpdate();
            lvDetail.Items.Clear();
            // With fewer running processes than DetailCount, the remaining rows stay empty.
            for (int i = 0; i < puis.Count && i < Config.DetailCount; i++)
            {
                ListViewItem item = new ListViewItem(Utility.GetProcessInfoEx(puis[i].iProcessID, puis[i].strProcessName).Name);
                item.SubItems.Add(Utility.GetShortSpeedString(puis[i].fRecvSpeed));
                item.SubItems.Add(Utility.GetShortSpeedString(puis[i].fSendSpeed));
                lvDetail.Items.Add(item);
            }
            lvDetail.EndUpdate();
        }
    }
}
