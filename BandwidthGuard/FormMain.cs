/*
 * Runs the main borderless window, which has five pages switched by custom buttons: quota usage
 * with a period chart, a per-process traffic list, a live connection list, a timed download speed
 * test and statement links. All data comes from the FormHide passed to the constructor. Its
 * TrafficData event drives the process list and summary labels, its per-month and per-date
 * StatInfo dictionaries feed the alarm panel and chart, and its SQLite database is queried for the
 * top three processes when a bar is hovered. A one-second timer reloads the connection list on the
 * UI thread. Load restores the selected page, chart type, monitor view and sort order from the
 * config, FormClosing writes them back under the same strings, and the settings menu reapplies
 * strings and rereads data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using JcControl;
using static BandwidthGuard.NetTraffic;
using System.Reflection;
using System.Data.SQLite;
using System.Data;

namespace BandwidthGuard
{
	/// <summary>
	/// The form has no system border (FormBorderStyle is None), so moving, resizing, minimizing,
	/// maximizing and closing are all done here: pnlTop handles dragging and double clicks, WndProc
	/// handles edge resizing, and three small title buttons handle the rest.
	/// </summary>
	public class FormMain : Form
	{
		/// <summary>
		/// These images are read once from embedded resources when the type initializes and are
		/// shared by every instance. If a resource name is missing, the stream is null and
		/// Image.FromStream throws, which fails the type initializer. ToggleWindowState swaps
		/// ImageMax and ImageNormal onto btnMax.
		/// </summary>
		public static readonly Image ImageMin = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.min.gif"));
		public static readonly Image ImageMax = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.max.gif"));
		public static readonly Image ImageNormal = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.normal.gif"));
		public static readonly Image ImageClose = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.close.gif"));
		/// <summary>
		/// Holds the non-control components created in InitializeComponent (the image list, timer,
		/// tooltip and context menu), so Dispose can release them together.
		/// </summary>
		private IContainer components;

		#region Controls
		private JcPanel pnlTop;
		private JcButton btnClose;
		private JcButton btnMax;
		private JcButton btnMin;
		private Label lblInfo;
		private Label lblAlarm;
		private PictureBox pbMain;
		private JcPanel pnlProgress;
		private JcProgressBar pb;
		private Label lblUsed;
		private Label lblLeft;
		private Label lblChart;
		private Label lblMonitorInfo;
		private Label lblMonitorTotalTraffic;
		private Label lblMonitorSpeed;
		private Label lblSendTraffic;
		private Label lblSendSpeed;
		private Label lblRecvTraffic;
		private Label lblRecvSpeed;
		private Label lblMonitorTotalTrafficSend;
		private Label lblMonitorSpeedSend;
		private Label lblMonitorTotalTrafficRecv;
		private Label lblMonitorSpeedRecv;
		private JcListView lvProcesses;
		private ColumnHeader chName;
		private ColumnHeader chRecvSpeed;
		private ColumnHeader chSendSpeed;
		private ColumnHeader chRecvTraffic;
		private ColumnHeader chSendTraffic;
		private JcListView lvConnections;
		private ColumnHeader chProcess;
		private ColumnHeader chLocalIp;
		private ColumnHeader chLocalPort;
		private ColumnHeader chRemoteIp;
		private ColumnHeader chRemotePort;
		private ColumnHeader chState;
		private Label lblConnectionsInfo;
		/// <summary>
		/// A Windows Forms timer, so each 1000 ms tick runs LoadConnections on the UI thread. It is
		/// started at the end of the constructor.
		/// </summary>
		private System.Windows.Forms.Timer tLoadConnections;
		private ColumnHeader chProtocol;
		private ImageList il;
		private JcChart chart;
		private JcButton btnNetUsage;
		private JcButton btnNetMonitor;
		private JcButton btnConnections;
		private JcButton btnPrev;
		private JcButton btnWeek;
		private JcButton btnMonth;
		private JcButton btnYear;
		private ToolTip tt;
		private JcButton btnNext;
		private Button btnStart;
		private JcPanel jcPanel1;
		private Label lblSpeed;
		private Label lblSpeedTest;
		private JcProgressBar pbSpeedTest;
		private JcButton btnSpeedTest;
		private ToolStrip tsNetMonitor;
		private ToolStripButton tsbNetMonitorUser;
		private ToolStripSeparator tssNetMonitor1;
		private ToolStripSeparator tssNetMonitor2;
		private ToolStripSeparator tssNetMonitor3;
		private ToolStripButton tsbNetMonitorSystem;
		private ToolStripButton tsbNetMonitorClosed;
		private ToolStripButton tsbNetMonitorAll;
		private ColumnHeader chStatus;
		private ColumnHeader chType;
		private ColumnHeader chDesc;
		private ContextMenuStrip cms;
		private ToolStripMenuItem miKill;
		private CheckBox cbAlarm;
		private MenuStrip ms;
		private ToolStripMenuItem miHelp;
		private ToolStripMenuItem miHelpAbout;
		private ToolStripMenuItem miHelpSpecialThanks;
		private ToolStripMenuItem miHelpHelp;
		private ToolStripMenuItem miHelpDonate;
		private ToolStripMenuItem miSettings;
		private JcButton btnStatements;
		private Label lblStatements;
		private Label lblStatementsTitle;
		private Label lblStatementsView;
		#endregion Controls
		/// <summary>
		/// The tab headers are hidden (ShowHeader is false), so pages change only through the five
		/// image buttons and the tab restore in FormMain_Load.
		/// </summary>
		public JcTabControl tc;
		public TabPage tpNetUsage;
		public TabPage tpNetMonitor;
		public TabPage tpConnections;
		public TabPage tpSpeedTest;
		public TabPage tpStatements;
		private Label lblAcrobat;
		private LinkLabel llDownload;
		private Button btnCreateStatement;
		private Label lblSlash;
		private DateTimePicker dtpEnd;
		private DateTimePicker dtpBegin;
		private Label lblCustomPeriod;
		private WebBrowser wb;
		private MenuStrip ms1;
		private ToolStripMenuItem miDonate1;
		private ToolStripMenuItem miTranslate1;
		private ToolStripMenuItem miHelpWhatsNew;
		private MenuStrip ms2;
		private ToolStripMenuItem miDonate2;
		private ToolStripMenuItem miTranslate2;
		private MenuStrip ms3;
		private ToolStripMenuItem miDonate3;
		private ToolStripMenuItem miTranslate3;
		private MenuStrip ms4;
		private ToolStripMenuItem miDonate4;
		private ToolStripMenuItem miTranslate4;
		private MenuStrip ms5;
		private ToolStripMenuItem miDonate5;
		private ToolStripMenuItem miTranslate5;
		private JcAddThis at1;
		private JcAddThis at2;
		private JcAddThis at3;
		private JcAddThis at4;
		private JcAddThis at5;
		#region fields
		/// <summary>
		/// Set once in the constructor. Config, shareware state, traffic dictionaries, database
		/// path and statement creation are all reached through this object.
		/// </summary>
		private FormHide _formHide = null;
		/// <summary>
		/// A single popup is created in the constructor and reused for every chart hover; it is
		/// only moved, filled, shown and hidden.
		/// </summary>
		private FormStat _formStat = null;
		/// <summary>
		/// One WebClient serves every speed test. Its progress and completion handlers are attached
		/// in the constructor, and it is disposed in FormClosing.
		/// </summary>
		private WebClient _sc;
		/// <summary>
		/// Rebuilt from scratch on every LoadConnections call and grouped by process id. Only its
		/// key count, the number of distinct processes, is shown.
		/// </summary>
		private Dictionary<int, List<TcpUdpConnection>> _connections;
		#endregion fields
		
		#region life cycle
		public FormStat FormStat { get { return _formStat; } }
		/// <summary>
		/// Releases the container of non-control components, then lets the base form dispose its
		/// controls.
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
		/// Creates and lays out every control and wires the event handlers implemented below. The
		/// constructor calls it before any control is touched, and the images and texts it sets are
		/// replaced later by LoadString with language-specific ones.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.il = new System.Windows.Forms.ImageList(this.components);
			this.tLoadConnections = new System.Windows.Forms.Timer(this.components);
			this.tt = new System.Windows.Forms.ToolTip(this.components);
			this.btnWeek = new JcControl.JcButton();
			this.btnMonth = new JcControl.JcButton();
			this.btnYear = new JcControl.JcButton();
			this.btnNext = new JcControl.JcButton();
			this.btnPrev = new JcControl.JcButton();
			this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miKill = new System.Windows.Forms.ToolStripMenuItem();
			this.ms = new System.Windows.Forms.MenuStrip();
			this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpDonate = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpWhatsNew = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpSpecialThanks = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.miSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.btnStatements = new JcControl.JcButton();
			this.btnSpeedTest = new JcControl.JcButton();
			this.btnConnections = new JcControl.JcButton();
			this.btnNetMonitor = new JcControl.JcButton();
			this.btnNetUsage = new JcControl.JcButton();
			this.tc = new JcControl.JcTabControl();
			this.tpNetUsage = new System.Windows.Forms.TabPage();
			this.at1 = new JcControl.JcAddThis();
			this.cbAlarm = new System.Windows.Forms.CheckBox();
			this.chart = new JcControl.JcChart();
			this.lblChart = new System.Windows.Forms.Label();
			this.pnlProgress = new JcControl.JcPanel();
			this.lblLeft = new System.Windows.Forms.Label();
			this.lblUsed = new System.Windows.Forms.Label();
			this.pb = new JcControl.JcProgressBar();
			this.pbMain = new System.Windows.Forms.PictureBox();
			this.lblAlarm = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.ms1 = new System.Windows.Forms.MenuStrip();
			this.miDonate1 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTranslate1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tpNetMonitor = new System.Windows.Forms.TabPage();
			this.at2 = new JcControl.JcAddThis();
			this.ms2 = new System.Windows.Forms.MenuStrip();
			this.miDonate2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTranslate2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsNetMonitor = new System.Windows.Forms.ToolStrip();
			this.tsbNetMonitorUser = new System.Windows.Forms.ToolStripButton();
			this.tssNetMonitor1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbNetMonitorSystem = new System.Windows.Forms.ToolStripButton();
			this.tssNetMonitor2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbNetMonitorClosed = new System.Windows.Forms.ToolStripButton();
			this.tssNetMonitor3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbNetMonitorAll = new System.Windows.Forms.ToolStripButton();
			this.lvProcesses = new JcControl.JcListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chRecvSpeed = new System.Windows.Forms.ColumnHeader();
			this.chSendSpeed = new System.Windows.Forms.ColumnHeader();
			this.chRecvTraffic = new System.Windows.Forms.ColumnHeader();
			this.chSendTraffic = new System.Windows.Forms.ColumnHeader();
			this.chStatus = new System.Windows.Forms.ColumnHeader();
			this.chType = new System.Windows.Forms.ColumnHeader();
			this.chDesc = new System.Windows.Forms.ColumnHeader();
			this.lblSendTraffic = new System.Windows.Forms.Label();
			this.lblSendSpeed = new System.Windows.Forms.Label();
			this.lblRecvTraffic = new System.Windows.Forms.Label();
			this.lblRecvSpeed = new System.Windows.Forms.Label();
			this.lblMonitorTotalTrafficSend = new System.Windows.Forms.Label();
			this.lblMonitorSpeedSend = new System.Windows.Forms.Label();
			this.lblMonitorTotalTrafficRecv = new System.Windows.Forms.Label();
			this.lblMonitorSpeedRecv = new System.Windows.Forms.Label();
			this.lblMonitorTotalTraffic = new System.Windows.Forms.Label();
			this.lblMonitorSpeed = new System.Windows.Forms.Label();
			this.lblMonitorInfo = new System.Windows.Forms.Label();
			this.tpConnections = new System.Windows.Forms.TabPage();
			this.at3 = new JcControl.JcAddThis();
			this.ms3 = new System.Windows.Forms.MenuStrip();
			this.miDonate3 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTranslate3 = new System.Windows.Forms.ToolStripMenuItem();
			this.lvConnections = new JcControl.JcListView();
			this.chProcess = new System.Windows.Forms.ColumnHeader();
			this.chProtocol = new System.Windows.Forms.ColumnHeader();
			this.chLocalIp = new System.Windows.Forms.ColumnHeader();
			this.chLocalPort = new System.Windows.Forms.ColumnHeader();
			this.chRemoteIp = new System.Windows.Forms.ColumnHeader();
			this.chRemotePort = new System.Windows.Forms.ColumnHeader();
			this.chState = new System.Windows.Forms.ColumnHeader();
			this.lblConnectionsInfo = new System.Windows.Forms.Label();
			this.tpSpeedTest = new System.Windows.Forms.TabPage();
			this.at4 = new JcControl.JcAddThis();
			this.ms4 = new System.Windows.Forms.MenuStrip();
			this.miDonate4 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTranslate4 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnStart = new System.Windows.Forms.Button();
			this.jcPanel1 = new JcControl.JcPanel();
			this.lblSpeed = new System.Windows.Forms.Label();
			this.lblSpeedTest = new System.Windows.Forms.Label();
			this.pbSpeedTest = new JcControl.JcProgressBar();
			this.tpStatements = new System.Windows.Forms.TabPage();
			this.at5 = new JcControl.JcAddThis();
			this.ms5 = new System.Windows.Forms.MenuStrip();
			this.miDonate5 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTranslate5 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnCreateStatement = new System.Windows.Forms.Button();
			this.lblSlash = new System.Windows.Forms.Label();
			this.dtpEnd = new System.Windows.Forms.DateTimePicker();
			this.dtpBegin = new System.Windows.Forms.DateTimePicker();
			this.lblCustomPeriod = new System.Windows.Forms.Label();
			this.llDownload = new System.Windows.Forms.LinkLabel();
			this.lblAcrobat = new System.Windows.Forms.Label();
			this.lblStatementsView = new System.Windows.Forms.Label();
			this.lblStatementsTitle = new System.Windows.Forms.Label();
			this.lblStatements = new System.Windows.Forms.Label();
			this.pnlTop = new JcControl.JcPanel();
			this.btnClose = new JcControl.JcButton();
			this.btnMax = new JcControl.JcButton();
			this.btnMin = new JcControl.JcButton();
			this.wb = new System.Windows.Forms.WebBrowser();
			this.cms.SuspendLayout();
			this.ms.SuspendLayout();
			this.tc.SuspendLayout();
			this.tpNetUsage.SuspendLayout();
			this.pnlProgress.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
			this.ms1.SuspendLayout();
			this.tpNetMonitor.SuspendLayout();
			this.ms2.SuspendLayout();
			this.tsNetMonitor.SuspendLayout();
			this.tpConnections.SuspendLayout();
			this.ms3.SuspendLayout();
			this.tpSpeedTest.SuspendLayout();
			this.ms4.SuspendLayout();
			this.jcPanel1.SuspendLayout();
			this.tpStatements.SuspendLayout();
			this.ms5.SuspendLayout();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// il
			// 
			this.il.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il.ImageStream")));
			this.il.TransparentColor = System.Drawing.Color.Transparent;
			this.il.Images.SetKeyName(0, "");
			// 
			// tLoadConnections
			// 
			this.tLoadConnections.Interval = 1000;
			this.tLoadConnections.Tick += new System.EventHandler(this.tLoadConnections_Tick);
			// 
			// btnWeek
			// 
			this.btnWeek.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWeek.BackColor = System.Drawing.Color.Transparent;
			this.btnWeek.Checked = false;
			this.btnWeek.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnWeek.CheckedImage")));
			this.btnWeek.DisableImage = null;
			this.btnWeek.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnWeek.HoverImage = null;
			this.btnWeek.Image = ((System.Drawing.Image)(resources.GetObject("btnWeek.Image")));
			this.btnWeek.Location = new System.Drawing.Point(813, 302);
			this.btnWeek.Name = "btnWeek";
			this.btnWeek.OverImage = null;
			this.btnWeek.Size = new System.Drawing.Size(29, 18);
			this.btnWeek.TabIndex = 13;
			this.tt.SetToolTip(this.btnWeek, "按年、月、周显示流量明细");
			this.btnWeek.Click += new System.EventHandler(this.btnWeek_Click);
			// 
			// btnMonth
			// 
			this.btnMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMonth.BackColor = System.Drawing.Color.Transparent;
			this.btnMonth.Checked = true;
			this.btnMonth.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnMonth.CheckedImage")));
			this.btnMonth.DisableImage = null;
			this.btnMonth.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnMonth.HoverImage = null;
			this.btnMonth.Image = ((System.Drawing.Image)(resources.GetObject("btnMonth.Image")));
			this.btnMonth.Location = new System.Drawing.Point(785, 302);
			this.btnMonth.Name = "btnMonth";
			this.btnMonth.OverImage = null;
			this.btnMonth.Size = new System.Drawing.Size(28, 18);
			this.btnMonth.TabIndex = 12;
			this.tt.SetToolTip(this.btnMonth, "按年、月、周显示流量明细");
			this.btnMonth.Click += new System.EventHandler(this.btnMonth_Click);
			// 
			// btnYear
			// 
			this.btnYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnYear.BackColor = System.Drawing.Color.Transparent;
			this.btnYear.Checked = false;
			this.btnYear.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnYear.CheckedImage")));
			this.btnYear.DisableImage = null;
			this.btnYear.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnYear.HoverImage = null;
			this.btnYear.Image = ((System.Drawing.Image)(resources.GetObject("btnYear.Image")));
			this.btnYear.Location = new System.Drawing.Point(755, 302);
			this.btnYear.Name = "btnYear";
			this.btnYear.OverImage = null;
			this.btnYear.Size = new System.Drawing.Size(30, 18);
			this.btnYear.TabIndex = 11;
			this.tt.SetToolTip(this.btnYear, "按年、月、周显示流量明细");
			this.btnYear.Click += new System.EventHandler(this.btnYear_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.BackColor = System.Drawing.Color.Transparent;
			this.btnNext.Checked = false;
			this.btnNext.CheckedImage = null;
			this.btnNext.DisableImage = null;
			this.btnNext.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnNext.HoverImage = ((System.Drawing.Image)(resources.GetObject("btnNext.HoverImage")));
			this.btnNext.Image = ((System.Drawing.Image)(resources.GetObject("btnNext.Image")));
			this.btnNext.Location = new System.Drawing.Point(852, 302);
			this.btnNext.Name = "btnNext";
			this.btnNext.OverImage = null;
			this.btnNext.Size = new System.Drawing.Size(19, 18);
			this.btnNext.TabIndex = 10;
			this.tt.SetToolTip(this.btnNext, "下个月");
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnPrev
			// 
			this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrev.BackColor = System.Drawing.Color.Transparent;
			this.btnPrev.Checked = false;
			this.btnPrev.CheckedImage = null;
			this.btnPrev.DisableImage = null;
			this.btnPrev.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnPrev.HoverImage = ((System.Drawing.Image)(resources.GetObject("btnPrev.HoverImage")));
			this.btnPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnPrev.Image")));
			this.btnPrev.Location = new System.Drawing.Point(726, 302);
			this.btnPrev.Name = "btnPrev";
			this.btnPrev.OverImage = null;
			this.btnPrev.Size = new System.Drawing.Size(19, 18);
			this.btnPrev.TabIndex = 9;
			this.tt.SetToolTip(this.btnPrev, "上个月");
			this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
			// 
			// cms
			// 
			this.cms.Font = new System.Drawing.Font("Tahoma", 9F);
			this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miKill});
			this.cms.Name = "cms";
			this.cms.Size = new System.Drawing.Size(88, 26);
			this.cms.Opening += new System.ComponentModel.CancelEventHandler(this.cms_Opening);
			// 
			// miKill
			// 
			this.miKill.Name = "miKill";
			this.miKill.Size = new System.Drawing.Size(87, 22);
			this.miKill.Text = "&Kill";
			this.miKill.Click += new System.EventHandler(this.miKill_Click);
			// 
			// ms
			// 
			this.ms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms.BackColor = System.Drawing.Color.Transparent;
			this.ms.Dock = System.Windows.Forms.DockStyle.None;
			this.ms.Font = new System.Drawing.Font("Tahoma", 9F);
			this.ms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelp,
            this.miSettings});
			this.ms.Location = new System.Drawing.Point(779, 133);
			this.ms.Name = "ms";
			this.ms.Size = new System.Drawing.Size(115, 24);
			this.ms.TabIndex = 8;
			// 
			// miHelp
			// 
			this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelpDonate,
            this.miHelpHelp,
            this.miHelpWhatsNew,
            this.miHelpSpecialThanks,
            this.miHelpAbout});
			this.miHelp.Name = "miHelp";
			this.miHelp.Size = new System.Drawing.Size(43, 20);
			this.miHelp.Text = "Help";
			// 
			// miHelpDonate
			// 
			this.miHelpDonate.Name = "miHelpDonate";
			this.miHelpDonate.Size = new System.Drawing.Size(154, 22);
			this.miHelpDonate.Text = "Donate";
			this.miHelpDonate.Click += new System.EventHandler(this.miHelpDonate_Click);
			// 
			// miHelpHelp
			// 
			this.miHelpHelp.Name = "miHelpHelp";
			this.miHelpHelp.Size = new System.Drawing.Size(154, 22);
			this.miHelpHelp.Text = "Help";
			this.miHelpHelp.Click += new System.EventHandler(this.miHelpHelp_Click);
			// 
			// miHelpWhatsNew
			// 
			this.miHelpWhatsNew.Name = "miHelpWhatsNew";
			this.miHelpWhatsNew.Size = new System.Drawing.Size(154, 22);
			this.miHelpWhatsNew.Text = "What\'s New";
			this.miHelpWhatsNew.Click += new System.EventHandler(this.miHelpWhatsNew_Click);
			// 
			// miHelpSpecialThanks
			// 
			this.miHelpSpecialThanks.Name = "miHelpSpecialThanks";
			this.miHelpSpecialThanks.Size = new System.Drawing.Size(154, 22);
			this.miHelpSpecialThanks.Text = "Special Thanks";
			this.miHelpSpecialThanks.Click += new System.EventHandler(this.miHelpSpecialThanks_Click);
			// 
			// miHelpAbout
			// 
			this.miHelpAbout.Name = "miHelpAbout";
			this.miHelpAbout.Size = new System.Drawing.Size(154, 22);
			this.miHelpAbout.Text = "About";
			this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
			// 
			// miSettings
			// 
			this.miSettings.Name = "miSettings";
			this.miSettings.Size = new System.Drawing.Size(64, 20);
			this.miSettings.Text = "Settings";
			this.miSettings.Click += new System.EventHandler(this.miSettings_Click);
			// 
			// btnStatements
			// 
			this.btnStatements.BackColor = System.Drawing.Color.Transparent;
			this.btnStatements.Checked = false;
			this.btnStatements.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnStatements.CheckedImage")));
			this.btnStatements.DisableImage = null;
			this.btnStatements.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnStatements.HoverImage = null;
			this.btnStatements.Image = ((System.Drawing.Image)(resources.GetObject("btnStatements.Image")));
			this.btnStatements.Location = new System.Drawing.Point(482, 131);
			this.btnStatements.Name = "btnStatements";
			this.btnStatements.OverImage = ((System.Drawing.Image)(resources.GetObject("btnStatements.OverImage")));
			this.btnStatements.Size = new System.Drawing.Size(113, 29);
			this.btnStatements.TabIndex = 9;
			this.btnStatements.Click += new System.EventHandler(this.btnStatements_Click);
			// 
			// btnSpeedTest
			// 
			this.btnSpeedTest.BackColor = System.Drawing.Color.Transparent;
			this.btnSpeedTest.Checked = false;
			this.btnSpeedTest.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnSpeedTest.CheckedImage")));
			this.btnSpeedTest.DisableImage = null;
			this.btnSpeedTest.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnSpeedTest.HoverImage = null;
			this.btnSpeedTest.Image = ((System.Drawing.Image)(resources.GetObject("btnSpeedTest.Image")));
			this.btnSpeedTest.Location = new System.Drawing.Point(363, 131);
			this.btnSpeedTest.Name = "btnSpeedTest";
			this.btnSpeedTest.OverImage = ((System.Drawing.Image)(resources.GetObject("btnSpeedTest.OverImage")));
			this.btnSpeedTest.Size = new System.Drawing.Size(113, 29);
			this.btnSpeedTest.TabIndex = 5;
			this.btnSpeedTest.Click += new System.EventHandler(this.btnSpeedTest_Click);
			// 
			// btnConnections
			// 
			this.btnConnections.BackColor = System.Drawing.Color.Transparent;
			this.btnConnections.Checked = false;
			this.btnConnections.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnConnections.CheckedImage")));
			this.btnConnections.DisableImage = null;
			this.btnConnections.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnConnections.HoverImage = null;
			this.btnConnections.Image = ((System.Drawing.Image)(resources.GetObject("btnConnections.Image")));
			this.btnConnections.Location = new System.Drawing.Point(239, 131);
			this.btnConnections.Name = "btnConnections";
			this.btnConnections.OverImage = ((System.Drawing.Image)(resources.GetObject("btnConnections.OverImage")));
			this.btnConnections.Size = new System.Drawing.Size(118, 29);
			this.btnConnections.TabIndex = 4;
			this.btnConnections.Click += new System.EventHandler(this.btnConnections_Click);
			// 
			// btnNetMonitor
			// 
			this.btnNetMonitor.BackColor = System.Drawing.Color.Transparent;
			this.btnNetMonitor.Checked = false;
			this.btnNetMonitor.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnNetMonitor.CheckedImage")));
			this.btnNetMonitor.DisableImage = null;
			this.btnNetMonitor.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnNetMonitor.HoverImage = null;
			this.btnNetMonitor.Image = ((System.Drawing.Image)(resources.GetObject("btnNetMonitor.Image")));
			this.btnNetMonitor.Location = new System.Drawing.Point(120, 131);
			this.btnNetMonitor.Name = "btnNetMonitor";
			this.btnNetMonitor.OverImage = ((System.Drawing.Image)(resources.GetObject("btnNetMonitor.OverImage")));
			this.btnNetMonitor.Size = new System.Drawing.Size(113, 29);
			this.btnNetMonitor.TabIndex = 3;
			this.btnNetMonitor.Click += new System.EventHandler(this.btnNetMonitor_Click);
			// 
			// btnNetUsage
			// 
			this.btnNetUsage.BackColor = System.Drawing.Color.Transparent;
			this.btnNetUsage.Checked = true;
			this.btnNetUsage.CheckedImage = ((System.Drawing.Image)(resources.GetObject("btnNetUsage.CheckedImage")));
			this.btnNetUsage.DisableImage = null;
			this.btnNetUsage.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnNetUsage.HoverImage = null;
			this.btnNetUsage.Image = ((System.Drawing.Image)(resources.GetObject("btnNetUsage.Image")));
			this.btnNetUsage.Location = new System.Drawing.Point(7, 131);
			this.btnNetUsage.Name = "btnNetUsage";
			this.btnNetUsage.OverImage = ((System.Drawing.Image)(resources.GetObject("btnNetUsage.OverImage")));
			this.btnNetUsage.Size = new System.Drawing.Size(107, 29);
			this.btnNetUsage.TabIndex = 2;
			this.btnNetUsage.Click += new System.EventHandler(this.btnNetUsage_Click);
			// 
			// tc
			// 
			this.tc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tc.Controls.Add(this.tpNetUsage);
			this.tc.Controls.Add(this.tpNetMonitor);
			this.tc.Controls.Add(this.tpConnections);
			this.tc.Controls.Add(this.tpSpeedTest);
			this.tc.Controls.Add(this.tpStatements);
			this.tc.Location = new System.Drawing.Point(2, 160);
			this.tc.Name = "tc";
			this.tc.SelectedIndex = 0;
			this.tc.ShowHeader = false;
			this.tc.Size = new System.Drawing.Size(896, 535);
			this.tc.TabIndex = 1;
			// 
			// tpNetUsage
			// 
			this.tpNetUsage.Controls.Add(this.at1);
			this.tpNetUsage.Controls.Add(this.cbAlarm);
			this.tpNetUsage.Controls.Add(this.btnWeek);
			this.tpNetUsage.Controls.Add(this.btnMonth);
			this.tpNetUsage.Controls.Add(this.btnYear);
			this.tpNetUsage.Controls.Add(this.btnNext);
			this.tpNetUsage.Controls.Add(this.btnPrev);
			this.tpNetUsage.Controls.Add(this.chart);
			this.tpNetUsage.Controls.Add(this.lblChart);
			this.tpNetUsage.Controls.Add(this.pnlProgress);
			this.tpNetUsage.Controls.Add(this.pbMain);
			this.tpNetUsage.Controls.Add(this.lblAlarm);
			this.tpNetUsage.Controls.Add(this.lblInfo);
			this.tpNetUsage.Controls.Add(this.ms1);
			this.tpNetUsage.Location = new System.Drawing.Point(4, 23);
			this.tpNetUsage.Name = "tpNetUsage";
			this.tpNetUsage.Padding = new System.Windows.Forms.Padding(3);
			this.tpNetUsage.Size = new System.Drawing.Size(888, 508);
			this.tpNetUsage.TabIndex = 0;
			this.tpNetUsage.Text = "Net Usage";
			this.tpNetUsage.UseVisualStyleBackColor = true;
			// 
			// at1
			// 
			this.at1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.at1.BackColor = System.Drawing.Color.Transparent;
			this.at1.Font = new System.Drawing.Font("Tahoma", 9F);
			this.at1.Location = new System.Drawing.Point(806, 8);
			this.at1.Name = "at1";
			this.at1.Size = new System.Drawing.Size(76, 16);
			this.at1.TabIndex = 16;
			this.at1.Url = null;
			// 
			// cbAlarm
			// 
			this.cbAlarm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAlarm.AutoSize = true;
			this.cbAlarm.Location = new System.Drawing.Point(773, 49);
			this.cbAlarm.Name = "cbAlarm";
			this.cbAlarm.Size = new System.Drawing.Size(98, 18);
			this.cbAlarm.TabIndex = 14;
			this.cbAlarm.Text = "本月不再提醒";
			this.cbAlarm.UseVisualStyleBackColor = true;
			this.cbAlarm.CheckedChanged += new System.EventHandler(this.cbAlarm_CheckedChanged);
			// 
			// chart
			// 
			this.chart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.chart.BackColor = System.Drawing.Color.White;
			this.chart.BarMinHeight = 4;
			this.chart.BarPadding = new System.Windows.Forms.Padding(1);
			this.chart.ChartBorderColor = System.Drawing.Color.SkyBlue;
			this.chart.ChartBorderWidth = 1;
			this.chart.Color1 = System.Drawing.Color.DodgerBlue;
			this.chart.Color2 = System.Drawing.Color.DimGray;
			this.chart.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
			this.chart.Location = new System.Drawing.Point(24, 332);
			this.chart.Name = "chart";
			this.chart.Size = new System.Drawing.Size(847, 153);
			this.chart.TabIndex = 8;
			this.chart.Values = null;
			this.chart.XAxis = null;
			this.chart.XGridColor = System.Drawing.Color.LightCyan;
			this.chart.XGridWidth = 1;
			this.chart.XLabelAlignment = System.Drawing.StringAlignment.Center;
			this.chart.XLabelColor = System.Drawing.Color.Black;
			this.chart.XLabelFont = new System.Drawing.Font("Tahoma", 9F);
			this.chart.XLabelHeight = 20;
			this.chart.XLabelPadding = 4;
			this.chart.YAxis = null;
			this.chart.YGridColor = System.Drawing.Color.LightCyan;
			this.chart.YGridWidth = 1;
			this.chart.YLabelAlignment = System.Drawing.StringAlignment.Near;
			this.chart.YLabelColor = System.Drawing.Color.Black;
			this.chart.YLabelFont = new System.Drawing.Font("Tahoma", 9F);
			this.chart.YLabelPadding = 4;
			this.chart.YLabelWidth = 48;
			this.chart.ChartLeave += new JcControl.ChartEventHandler(this.chart_ChartLeave);
			this.chart.ChartHover += new JcControl.ChartEventHandler(this.chart_ChartHover);
			// 
			// lblChart
			// 
			this.lblChart.AutoSize = true;
			this.lblChart.Location = new System.Drawing.Point(21, 302);
			this.lblChart.Name = "lblChart";
			this.lblChart.Size = new System.Drawing.Size(121, 14);
			this.lblChart.TabIndex = 5;
			this.lblChart.Text = "2011年10月流量明细";
			// 
			// pnlProgress
			// 
			this.pnlProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlProgress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(215)))), ((int)(((byte)(231)))));
			this.pnlProgress.BeginColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(203)))), ((int)(((byte)(198)))));
			this.pnlProgress.Controls.Add(this.lblLeft);
			this.pnlProgress.Controls.Add(this.lblUsed);
			this.pnlProgress.Controls.Add(this.pb);
			this.pnlProgress.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
			this.pnlProgress.Image = null;
			this.pnlProgress.Location = new System.Drawing.Point(24, 91);
			this.pnlProgress.Name = "pnlProgress";
			this.pnlProgress.RoundedCorner = true;
			this.pnlProgress.Size = new System.Drawing.Size(847, 173);
			this.pnlProgress.TabIndex = 4;
			this.pnlProgress.Text = null;
			// 
			// lblLeft
			// 
			this.lblLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblLeft.AutoSize = true;
			this.lblLeft.Location = new System.Drawing.Point(16, 129);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(327, 14);
			this.lblLeft.TabIndex = 2;
			this.lblLeft.Text = "本月流量剩余 {0}    今日已使用流量 {1} 上传 {2} 下载 {3}";
			// 
			// lblUsed
			// 
			this.lblUsed.AutoSize = true;
			this.lblUsed.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUsed.Location = new System.Drawing.Point(16, 29);
			this.lblUsed.Name = "lblUsed";
			this.lblUsed.Size = new System.Drawing.Size(310, 16);
			this.lblUsed.TabIndex = 1;
			this.lblUsed.Text = "本月流量使用额度1000MB，已使用500MB。";
			// 
			// pb
			// 
			this.pb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pb.BackColor = System.Drawing.Color.Transparent;
			this.pb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pb.GradientColor1 = System.Drawing.Color.DodgerBlue;
			this.pb.GradientColor2 = System.Drawing.Color.DimGray;
			this.pb.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pb.Location = new System.Drawing.Point(19, 63);
			this.pb.Maximum = 100;
			this.pb.Minimum = 0;
			this.pb.Name = "pb";
			this.pb.ShowPercent = true;
			this.pb.Size = new System.Drawing.Size(812, 41);
			this.pb.TabIndex = 0;
			this.pb.Value = 0;
			// 
			// pbMain
			// 
			this.pbMain.Image = ((System.Drawing.Image)(resources.GetObject("pbMain.Image")));
			this.pbMain.Location = new System.Drawing.Point(24, 24);
			this.pbMain.Name = "pbMain";
			this.pbMain.Size = new System.Drawing.Size(48, 48);
			this.pbMain.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbMain.TabIndex = 2;
			this.pbMain.TabStop = false;
			// 
			// lblAlarm
			// 
			this.lblAlarm.AutoSize = true;
			this.lblAlarm.ForeColor = System.Drawing.Color.DimGray;
			this.lblAlarm.Location = new System.Drawing.Point(92, 53);
			this.lblAlarm.Name = "lblAlarm";
			this.lblAlarm.Size = new System.Drawing.Size(176, 14);
			this.lblAlarm.TabIndex = 1;
			this.lblAlarm.Text = "当流量达到900MB时弹窗提醒我";
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Location = new System.Drawing.Point(92, 28);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(147, 14);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "本月流量使用额度1000MB";
			// 
			// ms1
			// 
			this.ms1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms1.BackColor = System.Drawing.Color.Transparent;
			this.ms1.Dock = System.Windows.Forms.DockStyle.None;
			this.ms1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDonate1,
            this.miTranslate1});
			this.ms1.Location = new System.Drawing.Point(620, 3);
			this.ms1.Name = "ms1";
			this.ms1.Size = new System.Drawing.Size(177, 24);
			this.ms1.TabIndex = 15;
			// 
			// miDonate1
			// 
			this.miDonate1.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miDonate1.Name = "miDonate1";
			this.miDonate1.Size = new System.Drawing.Size(59, 20);
			this.miDonate1.Text = "Donate";
			this.miDonate1.Click += new System.EventHandler(this.miDonate_Click);
			// 
			// miTranslate1
			// 
			this.miTranslate1.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miTranslate1.Name = "miTranslate1";
			this.miTranslate1.Size = new System.Drawing.Size(110, 20);
			this.miTranslate1.Text = "Help us translate";
			this.miTranslate1.Click += new System.EventHandler(this.miTranslate_Click);
			// 
			// tpNetMonitor
			// 
			this.tpNetMonitor.Controls.Add(this.at2);
			this.tpNetMonitor.Controls.Add(this.ms2);
			this.tpNetMonitor.Controls.Add(this.tsNetMonitor);
			this.tpNetMonitor.Controls.Add(this.lvProcesses);
			this.tpNetMonitor.Controls.Add(this.lblSendTraffic);
			this.tpNetMonitor.Controls.Add(this.lblSendSpeed);
			this.tpNetMonitor.Controls.Add(this.lblRecvTraffic);
			this.tpNetMonitor.Controls.Add(this.lblRecvSpeed);
			this.tpNetMonitor.Controls.Add(this.lblMonitorTotalTrafficSend);
			this.tpNetMonitor.Controls.Add(this.lblMonitorSpeedSend);
			this.tpNetMonitor.Controls.Add(this.lblMonitorTotalTrafficRecv);
			this.tpNetMonitor.Controls.Add(this.lblMonitorSpeedRecv);
			this.tpNetMonitor.Controls.Add(this.lblMonitorTotalTraffic);
			this.tpNetMonitor.Controls.Add(this.lblMonitorSpeed);
			this.tpNetMonitor.Controls.Add(this.lblMonitorInfo);
			this.tpNetMonitor.Location = new System.Drawing.Point(4, 23);
			this.tpNetMonitor.Name = "tpNetMonitor";
			this.tpNetMonitor.Padding = new System.Windows.Forms.Padding(3);
			this.tpNetMonitor.Size = new System.Drawing.Size(888, 508);
			this.tpNetMonitor.TabIndex = 1;
			this.tpNetMonitor.Text = "Net Monitor";
			this.tpNetMonitor.UseVisualStyleBackColor = true;
			// 
			// at2
			// 
			this.at2.BackColor = System.Drawing.Color.Transparent;
			this.at2.Font = new System.Drawing.Font("Tahoma", 9F);
			this.at2.Location = new System.Drawing.Point(806, 8);
			this.at2.Name = "at2";
			this.at2.Size = new System.Drawing.Size(76, 16);
			this.at2.TabIndex = 19;
			this.at2.Url = null;
			// 
			// ms2
			// 
			this.ms2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms2.BackColor = System.Drawing.Color.Transparent;
			this.ms2.Dock = System.Windows.Forms.DockStyle.None;
			this.ms2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ms2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDonate2,
            this.miTranslate2});
			this.ms2.Location = new System.Drawing.Point(620, 3);
			this.ms2.Name = "ms2";
			this.ms2.Size = new System.Drawing.Size(177, 24);
			this.ms2.TabIndex = 18;
			// 
			// miDonate2
			// 
			this.miDonate2.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miDonate2.Name = "miDonate2";
			this.miDonate2.Size = new System.Drawing.Size(59, 20);
			this.miDonate2.Text = "Donate";
			this.miDonate2.Click += new System.EventHandler(this.miDonate_Click);
			// 
			// miTranslate2
			// 
			this.miTranslate2.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miTranslate2.Name = "miTranslate2";
			this.miTranslate2.Size = new System.Drawing.Size(110, 20);
			this.miTranslate2.Text = "Help us translate";
			this.miTranslate2.Click += new System.EventHandler(this.miTranslate_Click);
			// 
			// tsNetMonitor
			// 
			this.tsNetMonitor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tsNetMonitor.AutoSize = false;
			this.tsNetMonitor.Dock = System.Windows.Forms.DockStyle.None;
			this.tsNetMonitor.Font = new System.Drawing.Font("Tahoma", 9F);
			this.tsNetMonitor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNetMonitorUser,
            this.tssNetMonitor1,
            this.tsbNetMonitorSystem,
            this.tssNetMonitor2,
            this.tsbNetMonitorClosed,
            this.tssNetMonitor3,
            this.tsbNetMonitorAll});
			this.tsNetMonitor.Location = new System.Drawing.Point(4, 100);
			this.tsNetMonitor.Name = "tsNetMonitor";
			this.tsNetMonitor.Size = new System.Drawing.Size(882, 25);
			this.tsNetMonitor.TabIndex = 17;
			this.tsNetMonitor.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsNetMonitor_ItemClicked);
			// 
			// tsbNetMonitorUser
			// 
			this.tsbNetMonitorUser.Checked = true;
			this.tsbNetMonitorUser.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsbNetMonitorUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbNetMonitorUser.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.tsbNetMonitorUser.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbNetMonitorUser.Name = "tsbNetMonitorUser";
			this.tsbNetMonitorUser.Size = new System.Drawing.Size(102, 22);
			this.tsbNetMonitorUser.Text = "正在联网的程序";
			// 
			// tssNetMonitor1
			// 
			this.tssNetMonitor1.Name = "tssNetMonitor1";
			this.tssNetMonitor1.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbNetMonitorSystem
			// 
			this.tsbNetMonitorSystem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbNetMonitorSystem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbNetMonitorSystem.Name = "tsbNetMonitorSystem";
			this.tsbNetMonitorSystem.Size = new System.Drawing.Size(83, 22);
			this.tsbNetMonitorSystem.Text = "显示系统服务";
			// 
			// tssNetMonitor2
			// 
			this.tssNetMonitor2.Name = "tssNetMonitor2";
			this.tssNetMonitor2.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbNetMonitorClosed
			// 
			this.tsbNetMonitorClosed.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbNetMonitorClosed.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbNetMonitorClosed.Name = "tsbNetMonitorClosed";
			this.tsbNetMonitorClosed.Size = new System.Drawing.Size(131, 22);
			this.tsbNetMonitorClosed.Text = "显示已结束的联网程序";
			// 
			// tssNetMonitor3
			// 
			this.tssNetMonitor3.Name = "tssNetMonitor3";
			this.tssNetMonitor3.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbNetMonitorAll
			// 
			this.tsbNetMonitorAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbNetMonitorAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbNetMonitorAll.Name = "tsbNetMonitorAll";
			this.tsbNetMonitorAll.Size = new System.Drawing.Size(155, 22);
			this.tsbNetMonitorAll.Text = "显示所有使用过流量的程序";
			// 
			// lvProcesses
			// 
			this.lvProcesses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chRecvSpeed,
            this.chSendSpeed,
            this.chRecvTraffic,
            this.chSendTraffic,
            this.chStatus,
            this.chType,
            this.chDesc});
			this.lvProcesses.ContextMenuStrip = this.cms;
			this.lvProcesses.FullRowSelect = true;
			this.lvProcesses.HeaderBeginColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(219)))), ((int)(((byte)(222)))));
			this.lvProcesses.HeaderEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(186)))), ((int)(((byte)(189)))));
			this.lvProcesses.HeaderSplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(109)))), ((int)(((byte)(107)))));
			this.lvProcesses.Location = new System.Drawing.Point(3, 126);
			this.lvProcesses.Name = "lvProcesses";
			this.lvProcesses.OwnerDraw = true;
			this.lvProcesses.SelectLimit = 0;
			this.lvProcesses.SelectOverflow = false;
			this.lvProcesses.Size = new System.Drawing.Size(882, 379);
			this.lvProcesses.SmallImageList = this.il;
			this.lvProcesses.TabIndex = 12;
			this.lvProcesses.UseCompatibleStateImageBehavior = false;
			this.lvProcesses.View = System.Windows.Forms.View.Details;
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 200;
			// 
			// chRecvSpeed
			// 
			this.chRecvSpeed.Tag = "fRecvSpeed";
			this.chRecvSpeed.Text = "Recv Speed";
			this.chRecvSpeed.Width = 150;
			// 
			// chSendSpeed
			// 
			this.chSendSpeed.Tag = "fSendSpeed";
			this.chSendSpeed.Text = "Send Speed";
			this.chSendSpeed.Width = 150;
			// 
			// chRecvTraffic
			// 
			this.chRecvTraffic.Tag = "iRecvLen64";
			this.chRecvTraffic.Text = "Recv Traffic";
			this.chRecvTraffic.Width = 130;
			// 
			// chSendTraffic
			// 
			this.chSendTraffic.Tag = "iSendLen64";
			this.chSendTraffic.Text = "Send Traffic";
			this.chSendTraffic.Width = 130;
			// 
			// chStatus
			// 
			this.chStatus.Text = "Status";
			this.chStatus.Width = 170;
			// 
			// chType
			// 
			this.chType.Text = "Type";
			// 
			// chDesc
			// 
			this.chDesc.Text = "Description";
			this.chDesc.Width = 300;
			// 
			// lblSendTraffic
			// 
			this.lblSendTraffic.AutoSize = true;
			this.lblSendTraffic.Location = new System.Drawing.Point(512, 71);
			this.lblSendTraffic.Name = "lblSendTraffic";
			this.lblSendTraffic.Size = new System.Drawing.Size(40, 14);
			this.lblSendTraffic.TabIndex = 11;
			this.lblSendTraffic.Text = "0KB/S";
			// 
			// lblSendSpeed
			// 
			this.lblSendSpeed.AutoSize = true;
			this.lblSendSpeed.Location = new System.Drawing.Point(512, 48);
			this.lblSendSpeed.Name = "lblSendSpeed";
			this.lblSendSpeed.Size = new System.Drawing.Size(40, 14);
			this.lblSendSpeed.TabIndex = 10;
			this.lblSendSpeed.Text = "0KB/S";
			// 
			// lblRecvTraffic
			// 
			this.lblRecvTraffic.AutoSize = true;
			this.lblRecvTraffic.Location = new System.Drawing.Point(230, 71);
			this.lblRecvTraffic.Name = "lblRecvTraffic";
			this.lblRecvTraffic.Size = new System.Drawing.Size(40, 14);
			this.lblRecvTraffic.TabIndex = 9;
			this.lblRecvTraffic.Text = "0KB/S";
			// 
			// lblRecvSpeed
			// 
			this.lblRecvSpeed.AutoSize = true;
			this.lblRecvSpeed.Location = new System.Drawing.Point(230, 48);
			this.lblRecvSpeed.Name = "lblRecvSpeed";
			this.lblRecvSpeed.Size = new System.Drawing.Size(40, 14);
			this.lblRecvSpeed.TabIndex = 8;
			this.lblRecvSpeed.Text = "0KB/S";
			// 
			// lblMonitorTotalTrafficSend
			// 
			this.lblMonitorTotalTrafficSend.AutoSize = true;
			this.lblMonitorTotalTrafficSend.Location = new System.Drawing.Point(421, 71);
			this.lblMonitorTotalTrafficSend.Name = "lblMonitorTotalTrafficSend";
			this.lblMonitorTotalTrafficSend.Size = new System.Drawing.Size(47, 14);
			this.lblMonitorTotalTrafficSend.TabIndex = 7;
			this.lblMonitorTotalTrafficSend.Text = "Send - ";
			// 
			// lblMonitorSpeedSend
			// 
			this.lblMonitorSpeedSend.AutoSize = true;
			this.lblMonitorSpeedSend.Location = new System.Drawing.Point(421, 48);
			this.lblMonitorSpeedSend.Name = "lblMonitorSpeedSend";
			this.lblMonitorSpeedSend.Size = new System.Drawing.Size(47, 14);
			this.lblMonitorSpeedSend.TabIndex = 6;
			this.lblMonitorSpeedSend.Text = "Send - ";
			// 
			// lblMonitorTotalTrafficRecv
			// 
			this.lblMonitorTotalTrafficRecv.AutoSize = true;
			this.lblMonitorTotalTrafficRecv.Location = new System.Drawing.Point(152, 71);
			this.lblMonitorTotalTrafficRecv.Name = "lblMonitorTotalTrafficRecv";
			this.lblMonitorTotalTrafficRecv.Size = new System.Drawing.Size(45, 14);
			this.lblMonitorTotalTrafficRecv.TabIndex = 5;
			this.lblMonitorTotalTrafficRecv.Text = "Recv - ";
			// 
			// lblMonitorSpeedRecv
			// 
			this.lblMonitorSpeedRecv.AutoSize = true;
			this.lblMonitorSpeedRecv.Location = new System.Drawing.Point(152, 48);
			this.lblMonitorSpeedRecv.Name = "lblMonitorSpeedRecv";
			this.lblMonitorSpeedRecv.Size = new System.Drawing.Size(45, 14);
			this.lblMonitorSpeedRecv.TabIndex = 4;
			this.lblMonitorSpeedRecv.Text = "Recv - ";
			// 
			// lblMonitorTotalTraffic
			// 
			this.lblMonitorTotalTraffic.AutoSize = true;
			this.lblMonitorTotalTraffic.Location = new System.Drawing.Point(24, 71);
			this.lblMonitorTotalTraffic.Name = "lblMonitorTotalTraffic";
			this.lblMonitorTotalTraffic.Size = new System.Drawing.Size(77, 14);
			this.lblMonitorTotalTraffic.TabIndex = 3;
			this.lblMonitorTotalTraffic.Text = "Total Traffic:";
			// 
			// lblMonitorSpeed
			// 
			this.lblMonitorSpeed.AutoSize = true;
			this.lblMonitorSpeed.Location = new System.Drawing.Point(24, 48);
			this.lblMonitorSpeed.Name = "lblMonitorSpeed";
			this.lblMonitorSpeed.Size = new System.Drawing.Size(46, 14);
			this.lblMonitorSpeed.TabIndex = 2;
			this.lblMonitorSpeed.Text = "Speed:";
			// 
			// lblMonitorInfo
			// 
			this.lblMonitorInfo.AutoSize = true;
			this.lblMonitorInfo.Location = new System.Drawing.Point(24, 24);
			this.lblMonitorInfo.Name = "lblMonitorInfo";
			this.lblMonitorInfo.Size = new System.Drawing.Size(409, 14);
			this.lblMonitorInfo.TabIndex = 1;
			this.lblMonitorInfo.Text = "当前共有 {0} 个程序正在访问网络或者曾经访问网络，共建立 {1} 个连接。";
			// 
			// tpConnections
			// 
			this.tpConnections.Controls.Add(this.at3);
			this.tpConnections.Controls.Add(this.ms3);
			this.tpConnections.Controls.Add(this.lvConnections);
			this.tpConnections.Controls.Add(this.lblConnectionsInfo);
			this.tpConnections.Location = new System.Drawing.Point(4, 23);
			this.tpConnections.Name = "tpConnections";
			this.tpConnections.Padding = new System.Windows.Forms.Padding(3);
			this.tpConnections.Size = new System.Drawing.Size(888, 508);
			this.tpConnections.TabIndex = 2;
			this.tpConnections.Text = "Connections";
			this.tpConnections.UseVisualStyleBackColor = true;
			// 
			// at3
			// 
			this.at3.BackColor = System.Drawing.Color.Transparent;
			this.at3.Font = new System.Drawing.Font("Tahoma", 9F);
			this.at3.Location = new System.Drawing.Point(806, 8);
			this.at3.Name = "at3";
			this.at3.Size = new System.Drawing.Size(76, 16);
			this.at3.TabIndex = 30;
			this.at3.Url = null;
			// 
			// ms3
			// 
			this.ms3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms3.BackColor = System.Drawing.Color.Transparent;
			this.ms3.Dock = System.Windows.Forms.DockStyle.None;
			this.ms3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ms3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDonate3,
            this.miTranslate3});
			this.ms3.Location = new System.Drawing.Point(620, 3);
			this.ms3.Name = "ms3";
			this.ms3.Size = new System.Drawing.Size(177, 24);
			this.ms3.TabIndex = 29;
			// 
			// miDonate3
			// 
			this.miDonate3.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miDonate3.Name = "miDonate3";
			this.miDonate3.Size = new System.Drawing.Size(59, 20);
			this.miDonate3.Text = "Donate";
			this.miDonate3.Click += new System.EventHandler(this.miDonate_Click);
			// 
			// miTranslate3
			// 
			this.miTranslate3.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miTranslate3.Name = "miTranslate3";
			this.miTranslate3.Size = new System.Drawing.Size(110, 20);
			this.miTranslate3.Text = "Help us translate";
			this.miTranslate3.Click += new System.EventHandler(this.miTranslate_Click);
			// 
			// lvConnections
			// 
			this.lvConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chProcess,
            this.chProtocol,
            this.chLocalIp,
            this.chLocalPort,
            this.chRemoteIp,
            this.chRemotePort,
            this.chState});
			this.lvConnections.FullRowSelect = true;
			this.lvConnections.HeaderBeginColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(219)))), ((int)(((byte)(222)))));
			this.lvConnections.HeaderEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(186)))), ((int)(((byte)(189)))));
			this.lvConnections.HeaderSplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(109)))), ((int)(((byte)(107)))));
			this.lvConnections.Location = new System.Drawing.Point(3, 53);
			this.lvConnections.Name = "lvConnections";
			this.lvConnections.OwnerDraw = true;
			this.lvConnections.SelectLimit = 0;
			this.lvConnections.SelectOverflow = false;
			this.lvConnections.Size = new System.Drawing.Size(882, 452);
			this.lvConnections.SmallImageList = this.il;
			this.lvConnections.TabIndex = 28;
			this.lvConnections.UseCompatibleStateImageBehavior = false;
			this.lvConnections.View = System.Windows.Forms.View.Details;
			// 
			// chProcess
			// 
			this.chProcess.Text = "Process";
			this.chProcess.Width = 200;
			// 
			// chProtocol
			// 
			this.chProtocol.Text = "Protocol";
			this.chProtocol.Width = 90;
			// 
			// chLocalIp
			// 
			this.chLocalIp.Text = "Local IP";
			this.chLocalIp.Width = 120;
			// 
			// chLocalPort
			// 
			this.chLocalPort.Tag = "LocalPort";
			this.chLocalPort.Text = "Local Port";
			this.chLocalPort.Width = 100;
			// 
			// chRemoteIp
			// 
			this.chRemoteIp.Text = "Remote IP";
			this.chRemoteIp.Width = 130;
			// 
			// chRemotePort
			// 
			this.chRemotePort.Tag = "RemotePort";
			this.chRemotePort.Text = "Remote Port";
			this.chRemotePort.Width = 150;
			// 
			// chState
			// 
			this.chState.Text = "State";
			this.chState.Width = 80;
			// 
			// lblConnectionsInfo
			// 
			this.lblConnectionsInfo.AutoSize = true;
			this.lblConnectionsInfo.Location = new System.Drawing.Point(24, 24);
			this.lblConnectionsInfo.Name = "lblConnectionsInfo";
			this.lblConnectionsInfo.Size = new System.Drawing.Size(385, 14);
			this.lblConnectionsInfo.TabIndex = 17;
			this.lblConnectionsInfo.Text = "当前共有 {0} 个程序已连接或正在尝试连接网络，共建立 {1} 个连接。";
			// 
			// tpSpeedTest
			// 
			this.tpSpeedTest.Controls.Add(this.at4);
			this.tpSpeedTest.Controls.Add(this.ms4);
			this.tpSpeedTest.Controls.Add(this.btnStart);
			this.tpSpeedTest.Controls.Add(this.jcPanel1);
			this.tpSpeedTest.Location = new System.Drawing.Point(4, 23);
			this.tpSpeedTest.Name = "tpSpeedTest";
			this.tpSpeedTest.Padding = new System.Windows.Forms.Padding(3);
			this.tpSpeedTest.Size = new System.Drawing.Size(888, 508);
			this.tpSpeedTest.TabIndex = 3;
			this.tpSpeedTest.Text = "Speed Test";
			this.tpSpeedTest.UseVisualStyleBackColor = true;
			// 
			// at4
			// 
			this.at4.BackColor = System.Drawing.Color.Transparent;
			this.at4.Font = new System.Drawing.Font("Tahoma", 9F);
			this.at4.Location = new System.Drawing.Point(806, 8);
			this.at4.Name = "at4";
			this.at4.Size = new System.Drawing.Size(76, 16);
			this.at4.TabIndex = 31;
			this.at4.Url = null;
			// 
			// ms4
			// 
			this.ms4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms4.BackColor = System.Drawing.Color.Transparent;
			this.ms4.Dock = System.Windows.Forms.DockStyle.None;
			this.ms4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ms4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDonate4,
            this.miTranslate4});
			this.ms4.Location = new System.Drawing.Point(620, 3);
			this.ms4.Name = "ms4";
			this.ms4.Size = new System.Drawing.Size(177, 24);
			this.ms4.TabIndex = 16;
			// 
			// miDonate4
			// 
			this.miDonate4.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miDonate4.Name = "miDonate4";
			this.miDonate4.Size = new System.Drawing.Size(59, 20);
			this.miDonate4.Text = "Donate";
			this.miDonate4.Click += new System.EventHandler(this.miDonate_Click);
			// 
			// miTranslate4
			// 
			this.miTranslate4.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miTranslate4.Name = "miTranslate4";
			this.miTranslate4.Size = new System.Drawing.Size(110, 20);
			this.miTranslate4.Text = "Help us translate";
			this.miTranslate4.Click += new System.EventHandler(this.miTranslate_Click);
			// 
			// btnStart
			// 
			this.btnStart.AutoSize = true;
			this.btnStart.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnStart.Location = new System.Drawing.Point(24, 31);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(96, 35);
			this.btnStart.TabIndex = 6;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// jcPanel1
			// 
			this.jcPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.jcPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(215)))), ((int)(((byte)(231)))));
			this.jcPanel1.BeginColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(203)))), ((int)(((byte)(198)))));
			this.jcPanel1.Controls.Add(this.lblSpeed);
			this.jcPanel1.Controls.Add(this.lblSpeedTest);
			this.jcPanel1.Controls.Add(this.pbSpeedTest);
			this.jcPanel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
			this.jcPanel1.Image = null;
			this.jcPanel1.Location = new System.Drawing.Point(24, 91);
			this.jcPanel1.Name = "jcPanel1";
			this.jcPanel1.RoundedCorner = true;
			this.jcPanel1.Size = new System.Drawing.Size(747, 173);
			this.jcPanel1.TabIndex = 5;
			this.jcPanel1.Text = null;
			// 
			// lblSpeed
			// 
			this.lblSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblSpeed.AutoSize = true;
			this.lblSpeed.Location = new System.Drawing.Point(16, 129);
			this.lblSpeed.Name = "lblSpeed";
			this.lblSpeed.Size = new System.Drawing.Size(67, 14);
			this.lblSpeed.TabIndex = 2;
			this.lblSpeed.Text = "即时网速：";
			// 
			// lblSpeedTest
			// 
			this.lblSpeedTest.AutoSize = true;
			this.lblSpeedTest.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSpeedTest.Location = new System.Drawing.Point(16, 29);
			this.lblSpeedTest.Name = "lblSpeedTest";
			this.lblSpeedTest.Size = new System.Drawing.Size(187, 16);
			this.lblSpeedTest.TabIndex = 1;
			this.lblSpeedTest.Text = "点击“Start”按钮开始测速!";
			// 
			// pbSpeedTest
			// 
			this.pbSpeedTest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pbSpeedTest.BackColor = System.Drawing.Color.Transparent;
			this.pbSpeedTest.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbSpeedTest.GradientColor1 = System.Drawing.Color.DodgerBlue;
			this.pbSpeedTest.GradientColor2 = System.Drawing.Color.DimGray;
			this.pbSpeedTest.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pbSpeedTest.Location = new System.Drawing.Point(19, 63);
			this.pbSpeedTest.Maximum = 100;
			this.pbSpeedTest.Minimum = 0;
			this.pbSpeedTest.Name = "pbSpeedTest";
			this.pbSpeedTest.ShowPercent = true;
			this.pbSpeedTest.Size = new System.Drawing.Size(712, 41);
			this.pbSpeedTest.TabIndex = 0;
			this.pbSpeedTest.Value = 0;
			// 
			// tpStatements
			// 
			this.tpStatements.Controls.Add(this.at5);
			this.tpStatements.Controls.Add(this.ms5);
			this.tpStatements.Controls.Add(this.btnCreateStatement);
			this.tpStatements.Controls.Add(this.lblSlash);
			this.tpStatements.Controls.Add(this.dtpEnd);
			this.tpStatements.Controls.Add(this.dtpBegin);
			this.tpStatements.Controls.Add(this.lblCustomPeriod);
			this.tpStatements.Controls.Add(this.llDownload);
			this.tpStatements.Controls.Add(this.lblAcrobat);
			this.tpStatements.Controls.Add(this.lblStatementsView);
			this.tpStatements.Controls.Add(this.lblStatementsTitle);
			this.tpStatements.Controls.Add(this.lblStatements);
			this.tpStatements.Location = new System.Drawing.Point(4, 23);
			this.tpStatements.Name = "tpStatements";
			this.tpStatements.Padding = new System.Windows.Forms.Padding(3);
			this.tpStatements.Size = new System.Drawing.Size(888, 508);
			this.tpStatements.TabIndex = 4;
			this.tpStatements.Text = "Statements";
			this.tpStatements.UseVisualStyleBackColor = true;
			// 
			// at5
			// 
			this.at5.BackColor = System.Drawing.Color.Transparent;
			this.at5.Font = new System.Drawing.Font("Tahoma", 9F);
			this.at5.Location = new System.Drawing.Point(806, 8);
			this.at5.Name = "at5";
			this.at5.Size = new System.Drawing.Size(76, 16);
			this.at5.TabIndex = 32;
			this.at5.Url = null;
			// 
			// ms5
			// 
			this.ms5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ms5.BackColor = System.Drawing.Color.Transparent;
			this.ms5.Dock = System.Windows.Forms.DockStyle.None;
			this.ms5.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ms5.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDonate5,
            this.miTranslate5});
			this.ms5.Location = new System.Drawing.Point(620, 3);
			this.ms5.Name = "ms5";
			this.ms5.Size = new System.Drawing.Size(177, 24);
			this.ms5.TabIndex = 16;
			// 
			// miDonate5
			// 
			this.miDonate5.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miDonate5.Name = "miDonate5";
			this.miDonate5.Size = new System.Drawing.Size(59, 20);
			this.miDonate5.Text = "Donate";
			this.miDonate5.Click += new System.EventHandler(this.miDonate_Click);
			// 
			// miTranslate5
			// 
			this.miTranslate5.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.miTranslate5.Name = "miTranslate5";
			this.miTranslate5.Size = new System.Drawing.Size(110, 20);
			this.miTranslate5.Text = "Help us translate";
			this.miTranslate5.Click += new System.EventHandler(this.miTranslate_Click);
			// 
			// btnCreateStatement
			// 
			this.btnCreateStatement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCreateStatement.Location = new System.Drawing.Point(503, 363);
			this.btnCreateStatement.Name = "btnCreateStatement";
			this.btnCreateStatement.Size = new System.Drawing.Size(133, 23);
			this.btnCreateStatement.TabIndex = 15;
			this.btnCreateStatement.Text = "Create Statement";
			this.btnCreateStatement.UseVisualStyleBackColor = true;
			this.btnCreateStatement.Click += new System.EventHandler(this.btnCreateStatement_Click);
			// 
			// lblSlash
			// 
			this.lblSlash.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblSlash.AutoSize = true;
			this.lblSlash.Location = new System.Drawing.Point(308, 369);
			this.lblSlash.Name = "lblSlash";
			this.lblSlash.Size = new System.Drawing.Size(11, 14);
			this.lblSlash.TabIndex = 14;
			this.lblSlash.Text = "-";
			// 
			// dtpEnd
			// 
			this.dtpEnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpEnd.Location = new System.Drawing.Point(330, 363);
			this.dtpEnd.Name = "dtpEnd";
			this.dtpEnd.Size = new System.Drawing.Size(152, 22);
			this.dtpEnd.TabIndex = 13;
			// 
			// dtpBegin
			// 
			this.dtpBegin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dtpBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpBegin.Location = new System.Drawing.Point(152, 363);
			this.dtpBegin.Name = "dtpBegin";
			this.dtpBegin.Size = new System.Drawing.Size(150, 22);
			this.dtpBegin.TabIndex = 12;
			// 
			// lblCustomPeriod
			// 
			this.lblCustomPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblCustomPeriod.AutoSize = true;
			this.lblCustomPeriod.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lblCustomPeriod.Location = new System.Drawing.Point(25, 369);
			this.lblCustomPeriod.Name = "lblCustomPeriod";
			this.lblCustomPeriod.Size = new System.Drawing.Size(90, 14);
			this.lblCustomPeriod.TabIndex = 11;
			this.lblCustomPeriod.Text = "Custom Period:";
			// 
			// llDownload
			// 
			this.llDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.llDownload.AutoSize = true;
			this.llDownload.Location = new System.Drawing.Point(25, 458);
			this.llDownload.Name = "llDownload";
			this.llDownload.Size = new System.Drawing.Size(150, 14);
			this.llDownload.TabIndex = 10;
			this.llDownload.TabStop = true;
			this.llDownload.Text = "Download Acrobat Reader";
			this.llDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDownload_LinkClicked);
			// 
			// lblAcrobat
			// 
			this.lblAcrobat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblAcrobat.AutoSize = true;
			this.lblAcrobat.Location = new System.Drawing.Point(25, 429);
			this.lblAcrobat.Name = "lblAcrobat";
			this.lblAcrobat.Size = new System.Drawing.Size(690, 14);
			this.lblAcrobat.TabIndex = 9;
			this.lblAcrobat.Text = "Electronic statements require Adobe Acrobat to view. If you don\'t have Adobe Read" +
				"er, you can download it free of charge.";
			// 
			// lblStatementsView
			// 
			this.lblStatementsView.AutoSize = true;
			this.lblStatementsView.Location = new System.Drawing.Point(25, 95);
			this.lblStatementsView.Name = "lblStatementsView";
			this.lblStatementsView.Size = new System.Drawing.Size(38, 14);
			this.lblStatementsView.TabIndex = 8;
			this.lblStatementsView.Text = "View:";
			// 
			// lblStatementsTitle
			// 
			this.lblStatementsTitle.AutoSize = true;
			this.lblStatementsTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblStatementsTitle.ForeColor = System.Drawing.Color.SteelBlue;
			this.lblStatementsTitle.Location = new System.Drawing.Point(24, 24);
			this.lblStatementsTitle.Name = "lblStatementsTitle";
			this.lblStatementsTitle.Size = new System.Drawing.Size(172, 23);
			this.lblStatementsTitle.TabIndex = 7;
			this.lblStatementsTitle.Text = "View Statements";
			// 
			// lblStatements
			// 
			this.lblStatements.AutoSize = true;
			this.lblStatements.Location = new System.Drawing.Point(25, 61);
			this.lblStatements.Name = "lblStatements";
			this.lblStatements.Size = new System.Drawing.Size(540, 14);
			this.lblStatements.TabIndex = 0;
			this.lblStatements.Text = "To view an electronic statement, first select the year, and then the month from t" +
				"he links below.";
			// 
			// pnlTop
			// 
			this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(215)))), ((int)(((byte)(231)))));
			this.pnlTop.BeginColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(203)))), ((int)(((byte)(198)))));
			this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlTop.ColorStyle = JcControl.ColorStyle.Horizontal;
			this.pnlTop.Controls.Add(this.btnClose);
			this.pnlTop.Controls.Add(this.btnMax);
			this.pnlTop.Controls.Add(this.btnMin);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
			this.pnlTop.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.pnlTop.Image = null;
			this.pnlTop.Location = new System.Drawing.Point(2, 2);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this.pnlTop.RoundedCorner = true;
			this.pnlTop.Size = new System.Drawing.Size(896, 27);
			this.pnlTop.TabIndex = 0;
			this.pnlTop.Text = "Sample Net Guard";
			this.pnlTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlTop_MouseDown);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.Color.Transparent;
			this.btnClose.Checked = false;
			this.btnClose.CheckedImage = null;
			this.btnClose.DisableImage = null;
			this.btnClose.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnClose.HoverImage = null;
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.Location = new System.Drawing.Point(877, 5);
			this.btnClose.Name = "btnClose";
			this.btnClose.OverImage = null;
			this.btnClose.Size = new System.Drawing.Size(14, 15);
			this.btnClose.TabIndex = 30;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnMax
			// 
			this.btnMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMax.BackColor = System.Drawing.Color.Transparent;
			this.btnMax.Checked = false;
			this.btnMax.CheckedImage = null;
			this.btnMax.DisableImage = null;
			this.btnMax.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnMax.HoverImage = null;
			this.btnMax.Image = ((System.Drawing.Image)(resources.GetObject("btnMax.Image")));
			this.btnMax.Location = new System.Drawing.Point(860, 5);
			this.btnMax.Name = "btnMax";
			this.btnMax.OverImage = null;
			this.btnMax.Size = new System.Drawing.Size(14, 15);
			this.btnMax.TabIndex = 29;
			this.btnMax.Click += new System.EventHandler(this.btnMax_Click);
			// 
			// btnMin
			// 
			this.btnMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMin.BackColor = System.Drawing.Color.Transparent;
			this.btnMin.Checked = false;
			this.btnMin.CheckedImage = null;
			this.btnMin.DisableImage = null;
			this.btnMin.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnMin.HoverImage = null;
			this.btnMin.Image = ((System.Drawing.Image)(resources.GetObject("btnMin.Image")));
			this.btnMin.Location = new System.Drawing.Point(844, 5);
			this.btnMin.Name = "btnMin";
			this.btnMin.OverImage = null;
			this.btnMin.Size = new System.Drawing.Size(14, 15);
			this.btnMin.TabIndex = 28;
			this.btnMin.Click += new System.EventHandler(this.btnMin_Click);
			// 
			// wb
			// 
			this.wb.AllowWebBrowserDrop = false;
			this.wb.IsWebBrowserContextMenuEnabled = false;
			this.wb.Location = new System.Drawing.Point(86, 35);
			this.wb.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb.Name = "wb";
			this.wb.ScriptErrorsSuppressed = true;
			this.wb.ScrollBarsEnabled = false;
			this.wb.Size = new System.Drawing.Size(728, 90);
			this.wb.TabIndex = 10;
			this.wb.TabStop = false;
			this.wb.WebBrowserShortcutsEnabled = false;
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.DarkGray;
			this.ClientSize = new System.Drawing.Size(900, 697);
			this.Controls.Add(this.wb);
			this.Controls.Add(this.btnStatements);
			this.Controls.Add(this.btnSpeedTest);
			this.Controls.Add(this.btnConnections);
			this.Controls.Add(this.btnNetMonitor);
			this.Controls.Add(this.ms);
			this.Controls.Add(this.btnNetUsage);
			this.Controls.Add(this.tc);
			this.Controls.Add(this.pnlTop);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Tahoma", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.ms;
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "FormMain";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sample Net Guard ";
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.Resize += new System.EventHandler(this.FormMain_Resize);
			this.cms.ResumeLayout(false);
			this.ms.ResumeLayout(false);
			this.ms.PerformLayout();
			this.tc.ResumeLayout(false);
			this.tpNetUsage.ResumeLayout(false);
			this.tpNetUsage.PerformLayout();
			this.pnlProgress.ResumeLayout(false);
			this.pnlProgress.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
			this.ms1.ResumeLayout(false);
			this.ms1.PerformLayout();
			this.tpNetMonitor.ResumeLayout(false);
			this.tpNetMonitor.PerformLayout();
			this.ms2.ResumeLayout(false);
			this.ms2.PerformLayout();
			this.tsNetMonitor.ResumeLayout(false);
			this.tsNetMonitor.PerformLayout();
			this.tpConnections.ResumeLayout(false);
			this.tpConnections.PerformLayout();
			this.ms3.ResumeLayout(false);
			this.ms3.PerformLayout();
			this.tpSpeedTest.ResumeLayout(false);
			this.tpSpeedTest.PerformLayout();
			this.ms4.ResumeLayout(false);
			this.ms4.PerformLayout();
			this.jcPanel1.ResumeLayout(false);
			this.jcPanel1.PerformLayout();
			this.tpStatements.ResumeLayout(false);
			this.tpStatements.PerformLayout();
			this.ms5.ResumeLayout(false);
			this.ms5.PerformLayout();
			this.pnlTop.ResumeLayout(false);
			this.pnlTop.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#region fields
		/// <summary>
		/// Time of the last title-bar press that did not count as the second click of a double
		/// click. pnlTop_MouseDown compares against it by hand, because a press that starts a
		/// window drag never produces a normal double-click event.
		/// </summary>
		private DateTime _lastClick = DateTime.MinValue;
		/// <summary>
		/// The system double-click interval in milliseconds, read once when the form is created.
		/// </summary>
		private int _doubleClickTime = Win32.GetDoubleClickTime();
		/// <summary>
		/// The last window state other than Minimized, so Restore brings the window back to Normal
		/// or Maximized as it was.
		/// </summary>
		private FormWindowState _lastWindowState;
		/// <summary>
		/// Start time of the running speed test. Progress and the 20-second cutoff are measured
		/// from it.
		/// </summary>
		private DateTime _speedTestStartTime;
		private DateTime _speedTestLastTime;
		private long _speedTestReceived;
		private long _speedTestTotal;
		/// <summary>
		/// Receive-speed samples taken during the current test, one per progress event. The
		/// completion handler averages the highest five.
		/// </summary>
		private List<double> _speeds;
		/// <summary>
		/// True between Start and completion. It makes btnStart act as Start or Cancel.
		/// </summary>
		private bool _testing;
		/// <summary>
		/// Maps each ProcessUsageInfo key to its row in lvProcesses, so refreshes update rows in
		/// place. It must stay in step with the list's rows, and RefreshListView adds and removes
		/// entries in both together.
		/// </summary>
		private Dictionary<string, ListViewItem> _items = new Dictionary<string, ListViewItem>();
		private SizeF _scaleFactor = new SizeF(1F, 1F);
		#endregion fields
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// This keeps the autoscale factor so labels created later in InitStatementsRange can
			// be scaled by hand. Until this runs (it does not run at a factor of 1), the field
			// keeps 1,1.
			_scaleFactor = factor;
			base.ScaleControl(factor, specified);
		}
		
		#region chart
		/// <summary>
		/// Maps each x-axis label of the current chart to its StatInfo. Every Display method builds
		/// it with the same keys it gives the chart, so the hover handler can look up e.XAxis
		/// directly. Labels with no data have no entry.
		/// </summary>
		private Dictionary<string, StatInfo> _statInfos;
		/// <summary>
		/// Anchor date of the chart. Prev and Next move it by a year, a month or seven days
		/// depending on the checked view, and switching views keeps it.
		/// </summary>
		private DateTime _chartDate = DateTime.Today;
		/// <summary>
		/// Latest machine-wide receive speed from the summary record. The speed test samples this
		/// value instead of timing its own download, so other traffic at the same time is counted
		/// too.
		/// </summary>
		private double _currentRecvSpeed = 0;
		#endregion chart
		
		#region Statements
		/// <summary>
		/// Maps each year link on the statements page to its month dictionary from
		/// GetStatementsRange. Only the month keys are used, to build the month links.
		/// </summary>
		private Dictionary<Label, Dictionary<int, object>> _statementsLabels;
		/// <summary>
		/// The bullet and month labels shown for the selected year. They are removed whenever
		/// another year is chosen.
		/// </summary>
		private List<Label> _monthLabels = new List<Label>();
		/// <summary>
		/// Every control added at run time to the statements page, so InitStatementsRange can take
		/// them all off before rebuilding.
		/// </summary>
		private List<Control> _allStatementsControls = new List<Control>();
		#endregion Statements

		#region statistics monitor
		/// <summary>
		/// Records of any type other than summary and end are ignored here. The per-process
		/// dictionaries are read only when the end record arrives.
		/// </summary>
		private void _formHide_TrafficData(object sender, TrafficDataEventArgs e)
		{
			// The summary carries the totals for the whole machine, and the end of a round signals
			// that the per-process dictionaries changed.
			if (e.Data.iType == PROCESSUSAGEINFOTYPE_SUMMARY)
			{
				// Kept for sc_DownloadProgressChanged, which samples it during a speed test.
				_currentRecvSpeed = e.Data.fRecvSpeed;
				lblRecvSpeed.Text = Utility.GetSpeedString(e.Data.fRecvSpeed);
				lblSendSpeed.Text = Utility.GetSpeedString(e.Data.fSendSpeed);
				lblRecvTraffic.Text = Utility.GetTrafficString(e.Data.iRecvLen64);
				lblSendTraffic.Text = Utility.GetTrafficString(e.Data.iSendLen64);
			}
			else if (e.Data.iType == PROCESSUSAGEINFOTYPE_END)
			{
				RefershListView();
			}
		}
		
		/// <summary>
		/// Refreshes from whichever dictionary matches the checked monitor button, merging rather
		/// than clearing so selection and row order survive. tsNetMonitor_ItemClicked keeps exactly
		/// one button checked; if none were checked, nothing would refresh.
		/// </summary>
		private void RefershListView()
		{
			if (tsbNetMonitorUser.Checked)
			{
				RefreshListView(_formHide.UserPuis, false);
			}
			else if (tsbNetMonitorSystem.Checked)
			{
				RefreshListView(_formHide.SystemPuis, false);
			}
			else if (tsbNetMonitorClosed.Checked)
			{
				RefreshListView(_formHide.ClosedPuis, false);
			}
			else if (tsbNetMonitorAll.Checked)
			{
				RefreshListView(_formHide.AllPuis, false);
			}
		}
		
		/// <summary>
		/// Merges d into lvProcesses. With needClear it empties the list and _items first, which is
		/// used when the view switches to another dictionary. Otherwise it drops rows whose key
		/// left d, rewrites the changing columns of rows still present and appends rows for new
		/// keys. A null dictionary leaves the list untouched.
		/// </summary>
		private void RefreshListView(Dictionary<string, ProcessUsageInfo> d, bool needClear)
		{
			if (d == null)
			{
				return;
			}
			JcListView lv = lvProcesses;
			// Locks on the list view object, so any other code locking the same object cannot
			// interleave with the merge. The finally block releases the lock even if a step
			// throws.
			Monitor.Enter(lv);
			try
			{
				if (needClear)
				{
					lvProcesses.Items.Clear();
					_items = new Dictionary<string, ListViewItem>();
				}
				else
				{
					// Walks backwards so removing a row does not shift rows that have not been
					// checked yet.
					for (int i = lvProcesses.Items.Count - 1; i >= 0; i--)
					{
						ListViewItem item = lvProcesses.Items[i];
						ProcessUsageInfo iIn = (ProcessUsageInfo)item.Tag;
						// The row's key is read from the ProcessUsageInfo stored in its Tag, which
						// the update branch below replaces each round with the newest record.
						if (!d.ContainsKey(iIn.Key))
						{
							lvProcesses.Items.Remove(item);
							_items.Remove(iIn.Key);
						}
					}
				}
				foreach (string key in d.Keys)
				{
					ProcessUsageInfo iOut = d[key];
					if (!_items.ContainsKey(key))
					{
						// Icons are cached in il under the executable path, so processes sharing a
						// path share one image. Image index 0, the entry loaded from resources, is
						// the fallback when no icon is found.
						ProcessInfoEx pi = Utility.GetProcessInfoEx(iOut.iProcessID, iOut.strProcessName);
						ListViewItem item = new ListViewItem(pi.Name);
						item.Tag = iOut;
						if (pi.Icon != null)
						{
							if (!il.Images.ContainsKey(pi.Path))
							{
								il.Images.Add(pi.Path, pi.Icon);
							}
							item.ImageKey = pi.Path;
						}
						else
						{
							item.ImageIndex = 0;
						}
						// Subitems must be added in column order: receive speed, send speed,
						// receive traffic, send traffic, status, type, description. The update
						// branch writes indices 1 to 6 by this order. The description is set only
						// when the row is created.
						item.SubItems.Add(Utility.GetSpeedString(iOut.fRecvSpeed));
						item.SubItems.Add(Utility.GetSpeedString(iOut.fSendSpeed));
						item.SubItems.Add(Utility.GetTrafficString(iOut.iRecvLen64));
						item.SubItems.Add(Utility.GetTrafficString(iOut.iSendLen64));
						item.SubItems.Add(Utility.GetStatusString(iOut.iProcessID));
						item.SubItems.Add(Utility.GetTypeString(iOut.iProcessType));
						item.SubItems.Add(pi.Description);
						lvProcesses.Items.Add(item);
						_items.Add(key, item);
					}
					else
					{
						ListViewItem item = _items[key];
						item.Tag = iOut;
						item.SubItems[1].Text = Utility.GetSpeedString(iOut.fRecvSpeed);
						item.SubItems[2].Text = Utility.GetSpeedString(iOut.fSendSpeed);
						item.SubItems[3].Text = Utility.GetTrafficString(iOut.iRecvLen64);
						item.SubItems[4].Text = Utility.GetTrafficString(iOut.iSendLen64);
						item.SubItems[5].Text = Utility.GetStatusString(iOut.iProcessID);
						item.SubItems[6].Text = Utility.GetTypeString(iOut.iProcessType);
					}
				}
				// Sorts with the ListViewItemComparer set in the constructor, so rows are
				// reordered after their values change.
				lvProcesses.Sort();
				// The first count is every process ever seen (AllPuis), whichever view is
				// selected; the second is the current number of rows in the connections list.
				lblMonitorInfo.Text = string.Format(JcLang.GetString("FormMain.lblMonitorInfo.Text"), _formHide.AllPuis == null ? 0 : _formHide.AllPuis.Count, lvConnections.Items.Count);
			}
			finally
			{
				Monitor.Exit(lv);
			}
		}
		#endregion statistics monitor
		
		#endregion life cycle
		
		#region constructor
		/// <summary>
		/// Order matters here. Controls must exist before the sorters are attached, and the first
		/// LoadConnections runs before the timer starts, so the connections page is filled before
		/// the first tick one second later.
		/// </summary>
		public FormMain(FormHide formHide)
		{
			_formHide = formHide;
			this.InitializeComponent();
			// Column and order come from the config and are written back from the same comparers
			// in FormClosing.
			lvProcesses.ListViewItemSorter = new ListViewItemComparer(_formHide.Config.NetMonitorSortColumn, _formHide.Config.NetMonitorSortOrder, lvProcesses);
			lvConnections.ListViewItemSorter = new ListViewItemComparer(_formHide.Config.ConnectionsSortColumn, _formHide.Config.ConnectionsSortOrder, lvConnections);
			// FormClosing removes this with a new delegate for the same target and method;
			// delegates compare equal on those, so the removal matches.
			_formHide.TrafficData += new TrafficDataHandler(_formHide_TrafficData);
			// 先读取一次连接列表
			LoadConnections();
			tLoadConnections.Start();
			
			// Because downloads are started from the UI thread, WebClient raises these events
			// through the captured synchronization context, and the handlers update controls
			// directly.
			_sc = new WebClient();
			_sc.DownloadProgressChanged += sc_DownloadProgressChanged;
			_sc.DownloadFileCompleted += sc_DownloadFileCompleted;

			_formStat = new FormStat();
		}
		#endregion constructor
		
		#region event handlers
		/// <summary>
		/// Restores the last page, chart type and monitor view from config strings. A missing or
		/// unknown string leaves the startup defaults (Net Usage page, month chart, user
		/// processes). Then it fills the alarm panel and chart, sets up donate items, statements
		/// and the custom period, and loads the ad area.
		/// </summary>
		private void FormMain_Load(object sender, EventArgs e)
		{
			LoadString();

			// 选中上次停留的选项卡
			string name = _formHide.Config.SelectedTab;
			if (name == "NetUsage")
			{
				// The click handlers ignore sender and arguments, so they are called with nulls to
				// reuse their checking logic.
				btnNetUsage_Click(null, null);
			}
			else if (name == "NetMonitor")
			{
				btnNetMonitor_Click(null, null);
			}
			else if (name == "Connections")
			{
				btnConnections_Click(null, null);
			}
			else if (name == "SpeedTest")
			{
				btnSpeedTest_Click(null, null);
			}
			else if (name == "Statements")
			{
				btnStatements_Click(null, null);
			}

			// 选中上次选择的流量统计方式
			string type = _formHide.Config.ChartType;
			if (type == "Year")
			{
				// These handlers do nothing when their button is already checked. The month button
				// starts checked, so "Month" is a no-op here and the chart is drawn by
				// RefreshChart below.
				btnYear_Click(null, null);
			}
			else if (type == "Month")
			{
				btnMonth_Click(null, null);
			}
			else if (type == "Week")
			{
				btnWeek_Click(null, null);
			}

			// 选中上次选择的网络监控类型
			string monitorType = _formHide.Config.NetMonitorType;
			if (monitorType == "User")
			{
				// The user button starts checked, so "User" changes nothing here. The list for the
				// default view is filled by the next end-of-round traffic record.
				tsNetMonitor_ItemClicked(null, new ToolStripItemClickedEventArgs(tsbNetMonitorUser));
			}
			else if (monitorType == "System")
			{
				tsNetMonitor_ItemClicked(null, new ToolStripItemClickedEventArgs(tsbNetMonitorSystem));
			}
			else if (monitorType == "Closed")
			{
				tsNetMonitor_ItemClicked(null, new ToolStripItemClickedEventArgs(tsbNetMonitorClosed));
			}
			else if (monitorType == "All")
			{
				tsNetMonitor_ItemClicked(null, new ToolStripItemClickedEventArgs(tsbNetMonitorAll));
			}
			// 显示报警信息
			RefreshAlarm();
			// Called unconditionally because the chart-type handlers skip redrawing when their
			// button was already checked.
			RefreshChart();

			// For unregistered copies, Donate runs on a separate thread so the form finishes
			// loading without waiting for it. Registered copies hide all six donate menu items
			// instead.
			if (_formHide.Shareware.VersionType != CucuVersionType.Registerd)
			{
				Thread t = new Thread(Donate);
				t.Start();
			}
			else
			{
				miHelpDonate.Visible = false;
				miDonate1.Visible = false;
				miDonate2.Visible = false;
				miDonate3.Visible = false;
				miDonate4.Visible = false;
				miDonate5.Visible = false;
			}

			// Builds the year and month links. After that, the custom period defaults to the first
			// day of the current month through today.
			InitStatementsRange();
			dtpBegin.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			dtpEnd.Value = DateTime.Today;
			at1.Url = "http://www.vendor.example/netguard.aspx";
			at2.Url = "http://www.vendor.example/netguard.aspx";
			at3.Url = "http://www.vendor.example/netguard.aspx";
			at4.Url = "http://www.vendor.example/netguard.aspx";
			at5.Url = "http://www.vendor.example/netguard.aspx";
			// The local ad page from the application's lang folder is shown first. ShowAds may
			// replace it with a remote URL.
			wb.Url = new Uri(Path.Combine(Path.Combine(JcUtility.GetAppDir(), "lang"), string.Format("ad.en.html", JcLang.Current)));
			// GetAdsUrl runs off the UI thread, and ShowAds posts the result back to the UI
			// thread.
			Thread t1 = new Thread(ShowAds);
			t1.Start();
		}

		/// <summary>
		/// An empty or null URL keeps the local page.
		/// </summary>
		private void ShowAds()
		{
			string url = _formHide.Shareware.GetAdsUrl();
			if (!string.IsNullOrEmpty(url))
			{
				// BeginInvoke posts the change to the UI thread that owns wb; this method runs on
				// t1, where the control must not be touched directly.
				BeginInvoke(new MethodInvoker(delegate { wb.Url = new Uri(url); }));
			}
		}

		/// <summary>
		/// Takes the period start from GetAccountBeginDate for today. Usage is the received plus
		/// sent bytes of that period's record, or 0 if none. Remaining is clamped at zero. Labels,
		/// the progress bar and the alarm check box follow from these. Example: quota 1000 MB and
		/// usage 1200 MB give 0 remaining and a full bar.
		/// </summary>
		private void RefreshAlarm()
		{
			int x, y;
			DateTime start = _formHide.GetAccountBeginDate(DateTime.Today, out x, out y);

			StatInfo month = _formHide.DictByMonth.ContainsKey(start) ? _formHide.DictByMonth[start] : null;
			StatInfo day = _formHide.DictByDate.ContainsKey(DateTime.Today) ? _formHide.DictByDate[DateTime.Today] : null;

			double used = month == null ? 0 : month.Total.iRecvLen64 + month.Total.iSendLen64;
			double left = used > _formHide.Config.FlowAmountValue ? 0 : _formHide.Config.FlowAmountValue - used;
			// Projects usage to the end of the period; see GetForecast.
			double forecast = GetForecast(used);

			lblInfo.Text = string.Format(JcLang.GetString("FormMain.lblInfo.Text"), _formHide.Config.FlowAmountString);
			lblAlarm.Text = string.Format(JcLang.GetString("FormMain.lblAlarm.Text"), _formHide.Config.AlermAmountString);
			lblUsed.Text = string.Format(JcLang.GetString("FormMain.lblUsed.Text"), _formHide.Config.FlowAmountString, Utility.GetTrafficString(used), Utility.GetTrafficString(forecast));
			lblLeft.Text = string.Format(JcLang.GetString("FormMain.lblLeft.Text"), Utility.GetTrafficString(left), Utility.GetTrafficString(day == null ? 0 : day.Total.iRecvLen64 + day.Total.iSendLen64), Utility.GetTrafficString(day == null ? 0 : day.Total.iSendLen64), Utility.GetTrafficString(day == null ? 0 : day.Total.iRecvLen64));
			// Percent of quota, capped at 100. Example: 250 MB used of 1000 MB gives 25.
			pb.Value = used > _formHide.Config.FlowAmountValue ? 100 : (int)(used * 100 / _formHide.Config.FlowAmountValue);
			// The "no more reminders" box is shown only once usage reaches the alarm amount.
			if (used < _formHide.Config.AlermAmountValue)
			{
				cbAlarm.Visible = false;
			}
			else
			{
				cbAlarm.Visible = true;
				// A skip date earlier than the period start belongs to an earlier period, so the
				// box shows unchecked. Setting Checked here fires cbAlarm_CheckedChanged when the
				// value changes, which rewrites SkipAlarm: to now when checked, to MinValue when
				// unchecked.
				if (_formHide.Config.SkipAlarm < start)
				{
					cbAlarm.Checked = false;
				}
				else
				{
					cbAlarm.Checked = true;
				}
			}
		}

		/// <summary>
		/// Extrapolates linearly: used × period length in days / days elapsed including today.
		/// Example: a 30-day period whose 10th day is today, with 300 MB used, gives 300 × 30 / 10
		/// = 900 MB. The +1 keeps the divisor at least 1 on the first day.
		/// </summary>
		private double GetForecast(double used)
		{
			int x, y;
			DateTime start = _formHide.GetAccountBeginDate(DateTime.Today, out x, out y);
			DateTime end = _formHide.GetNextAccountBeginDate(start);
			return used * (end - start).Days / ((DateTime.Today - start).Days + 1);
		}
		
		/// <summary>
		/// Unsubscribes from traffic events and disposes the WebClient. It then records the page,
		/// sort settings, chart type and monitor view into the config using the same strings
		/// FormMain_Load reads back. Saving the config itself is not done here.
		/// </summary>
		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			_formHide.TrafficData -= new TrafficDataHandler(_formHide_TrafficData);
			_sc.Dispose();
			if (tc.SelectedTab == tpNetUsage)
			{
				_formHide.Config.SelectedTab = "NetUsage";
			}
			else if (tc.SelectedTab == tpNetMonitor)
			{
				_formHide.Config.SelectedTab = "NetMonitor";
			}
			else if (tc.SelectedTab == tpConnections)
			{
				_formHide.Config.SelectedTab = "Connections";
			}
			else if (tc.SelectedTab == tpSpeedTest)
			{
				_formHide.Config.SelectedTab = "SpeedTest";
			}
			else if (tc.SelectedTab == tpStatements)
			{
				_formHide.Config.SelectedTab = "Statements";
			}
			
			// The as-cast skips saving if the sorter is some other type.
			ListViewItemComparer comparer = lvProcesses.ListViewItemSorter as ListViewItemComparer;
			if (comparer != null)
			{
				_formHide.Config.NetMonitorSortColumn = comparer.Column;
				_formHide.Config.NetMonitorSortOrder = comparer.Order;
			}
			comparer = lvConnections.ListViewItemSorter as ListViewItemComparer;
			if (comparer != null)
			{
				_formHide.Config.ConnectionsSortColumn = comparer.Column;
				_formHide.Config.ConnectionsSortOrder = comparer.Order;
			}

			if (btnYear.Checked)
			{
				_formHide.Config.ChartType = "Year";
			}
			else if (btnMonth.Checked)
			{
				_formHide.Config.ChartType = "Month";
			}
			else if (btnWeek.Checked)
			{
				_formHide.Config.ChartType = "Week";
			}
			if (tsbNetMonitorUser.Checked)
			{
				_formHide.Config.NetMonitorType = "User";
			}
			else if (tsbNetMonitorSystem.Checked)
			{
				_formHide.Config.NetMonitorType = "System";
			}
			else if (tsbNetMonitorClosed.Checked)
			{
				_formHide.Config.NetMonitorType = "Closed";
			}
			else if (tsbNetMonitorAll.Checked)
			{
				_formHide.Config.NetMonitorType = "All";
			}
		}
		
		// 添加对窗体大小变化的支持
		private void FormMain_Resize(object sender, EventArgs e)
		{
			// Minimized is not stored, so Restore goes back to the last real size state.
			if (WindowState != FormWindowState.Minimized)
			{
				_lastWindowState = WindowState;
			}
			// The rounded-corner region depends on the current size, so it is rebuilt on every
			// resize; the previous region and the path are released.
			Region old = Region;
			using (GraphicsPath gp = JcUtility.CreateRoundedRectanglePath(new Rectangle(0, 0, Width, Height), 5))
			{
				Region = new Region(gp);
			}
			if (old != null)
			{
				old.Dispose();
			}
			if (wb.Visible)
			{
				// Keeps the ad browser horizontally centered. Example: a form 900 wide and a
				// browser 728 wide give Left = 86.
				wb.Left = (Width - wb.Width) / 2;
			}
		}
		
		// 如果当前大小不是最大，则可以拖动改变窗体大小
		protected override void WndProc(ref Message m)
		{
			// The base handler runs first and fills in the default result. For message 132, the
			// result is then replaced depending on whether the cursor is within 3 pixels of an
			// edge. Corners take priority, and left or right is tested before top or bottom.
			// MousePosition and the form's Left, Top, Right and Bottom are all in screen
			// coordinates for a top-level form.
			base.WndProc(ref m);
			
			Point pos;
			switch (m.Msg)
			{
				case 132:
					pos = Control.MousePosition;
					if (pos.X <= Left + 3)
					{
						if (pos.Y <= (Top + 3))
						{
							m.Result = new IntPtr(13);
							return;
						}
						if (pos.Y >= (Bottom - 3))
						{
							m.Result =  new IntPtr(16);
							return;
						}
						m.Result = new IntPtr(10);
					}
					else if (pos.X >= Right - 3)
					{
						if (pos.Y <= (Top + 3))
						{
							m.Result = new IntPtr(14);
							return;
						}
						if (pos.Y >= (Bottom - 3))
						{
							m.Result = new IntPtr(17);
							return;
						}
						m.Result = new IntPtr(11);
					}
					else if (pos.Y <= (Top + 3))
					{
						m.Result = new IntPtr(12);
					}
					else if (pos.Y >= (Bottom - 3))
					{
						m.Result = new IntPtr(15);
					}
					// Away from every edge, m.Result is left as the base handler set it.
					return;
			}
		}
		
		#region title related events
		/// <summary>
		/// Minimizing goes through FormMain_Resize, which leaves _lastWindowState as it was.
		/// </summary>
		private void btnMin_Click(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
		}
		
		// 最大化与一般大小之间进行切换
		private void btnMax_Click(object sender, EventArgs e)
		{
			ToggleWindowState();
		}

		/// <summary>
		/// Close raises FormClosing, where the form's state is saved.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		// 标题双击最大化、最小化
		private void pnlTop_MouseDown(object sender, MouseEventArgs e)
		{
			// Left presses within the system double-click interval of the last recorded press
			// toggle maximize. Any other press records its time and, in Normal state only, hands
			// the drag to the system. _lastClick is not updated after a toggle.
			if (e.Button == MouseButtons.Left)
			{
				if (DateTime.Now - _lastClick < new TimeSpan(0, 0, 0, 0, _doubleClickTime))
				{
					ToggleWindowState();
				}
				else
				{
					_lastClick = DateTime.Now;
					// 如果当前为最大化状态，则不允许拖动窗口，只允许双击还原到一般大小
					if (WindowState == FormWindowState.Normal)
					{
						// Mouse capture is released first so pnlTop no longer holds the mouse when
						// the message is sent to the form's own handle.
						Win32.ReleaseCapture();
						Win32.SendMessage(Handle, 0x112, 0xF012, 0);
					}
				}
			}
		}

		private void ToggleWindowState()
		{
			// btnMax shows the image for the state a click would lead to.
			if (WindowState == FormWindowState.Maximized)
			{
				WindowState = FormWindowState.Normal;
				btnMax.Image = ImageMax;
			}
			else
			{
				WindowState = FormWindowState.Maximized;
				btnMax.Image = ImageNormal;
			}
		}
		#endregion title related events
		
		private void tLoadConnections_Tick(object sender, EventArgs e)
		{
			LoadConnections();
		}
		
		#region buttons on the bottom of form
		/// <summary>
		/// Each page button checks itself and unchecks the other four, so one button image stays
		/// highlighted. The saved page comes from tc.SelectedTab, not from these flags.
		/// </summary>
		private void btnNetUsage_Click(object sender, EventArgs e)
		{
			btnNetUsage.Checked = true;
			btnNetMonitor.Checked = false;
			btnConnections.Checked = false;
			btnSpeedTest.Checked = false;
			btnStatements.Checked = false;
			tc.SelectedTab = tpNetUsage;
		}
		
		private void btnNetMonitor_Click(object sender, EventArgs e)
		{
			btnNetMonitor.Checked = true;
			btnNetUsage.Checked = false;
			btnConnections.Checked = false;
			btnSpeedTest.Checked = false;
			btnStatements.Checked = false;
			tc.SelectedTab = tpNetMonitor;
		}
		
		private void btnConnections_Click(object sender, EventArgs e)
		{
			btnConnections.Checked = true;
			btnNetUsage.Checked = false;
			btnNetMonitor.Checked = false;
			btnSpeedTest.Checked = false;
			btnStatements.Checked = false;
			tc.SelectedTab = tpConnections;
		}
		
		private void btnSpeedTest_Click(object sender, EventArgs e)
		{
			btnSpeedTest.Checked = true;
			btnNetUsage.Checked = false;
			btnNetMonitor.Checked = false;
			btnConnections.Checked = false;
			btnStatements.Checked = false;
			tc.SelectedTab = tpSpeedTest;
		}

		private void btnStatements_Click(object sender, EventArgs e)
		{
			btnStatements.Checked = true;
			btnNetUsage.Checked = false;
			btnNetMonitor.Checked = false;
			btnConnections.Checked = false;
			btnSpeedTest.Checked = false;
			tc.SelectedTab = tpStatements;
		}
		#endregion buttons on the bottom of form
		
		// 按年、月、周显示流量明细
		private void btnYear_Click(object sender, EventArgs e)
		{
			// Does nothing if the year view is already active. Otherwise it switches the flags and
			// prev/next tooltips and redraws around the current _chartDate, which is not reset.
			if (!btnYear.Checked)
			{
				btnYear.Checked = true;
				btnMonth.Checked = false;
				btnWeek.Checked = false;
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextYear"));
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevYear"));
				RefreshChart();
			}
		}
		
		private void btnMonth_Click(object sender, EventArgs e)
		{
			if (!btnMonth.Checked)
			{
				btnMonth.Checked = true;
				btnYear.Checked = false;
				btnWeek.Checked = false;
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextMonth"));
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevMonth"));
				RefreshChart();
			}
		}
		
		private void btnWeek_Click(object sender, EventArgs e)
		{
			if (!btnWeek.Checked)
			{
				btnWeek.Checked = true;
				btnYear.Checked = false;
				btnMonth.Checked = false;
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextWeek"));
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevWeek"));
				RefreshChart();
			}
		}
		
		/// <summary>
		/// Moves the anchor by the checked view's step. AddMonths clamps the day, so 31 March minus
		/// a month is the last day of February, and later steps keep that day.
		/// </summary>
		private void btnPrev_Click(object sender, EventArgs e)
		{
			if (btnYear.Checked)
			{
				_chartDate = _chartDate.AddYears(-1);
			}
			else if (btnMonth.Checked)
			{
				_chartDate = _chartDate.AddMonths(-1);
			}
			else if (btnWeek.Checked)
			{
				_chartDate = _chartDate.AddDays(-7);
			}
			RefreshChart();
		}
		
		private void btnNext_Click(object sender, EventArgs e)
		{
			if (btnYear.Checked)
			{
				_chartDate = _chartDate.AddYears(1);
			}
			else if (btnMonth.Checked)
			{
				_chartDate = _chartDate.AddMonths(1);
			}
			else if (btnWeek.Checked)
			{
				_chartDate = _chartDate.AddDays(7);
			}
			RefreshChart();
		}
		
		// 是否继续弹窗提醒流量
		private void cbAlarm_CheckedChanged(object sender, EventArgs e)
		{
			// RefreshAlarm treats a stored date at or after the current period start as "skip this
			// period". MinValue is before every period, so it turns reminders back on.
			if (cbAlarm.Checked)
			{
				_formHide.Config.SkipAlarm = DateTime.Now;
			}
			else
			{
				_formHide.Config.SkipAlarm = DateTime.MinValue;
			}
		}
		
		// 供托盘双击调用的函数
		public void Restore()
		{
			// Only a minimized window is restored; a visible window is left as it is.
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = _lastWindowState;
			}
		}
		
		// 点击开始按钮开始测速
		private void btnStart_Click(object sender, EventArgs e)
		{
			// The first click starts a test and the next click cancels it. The test URL is fetched
			// once and cached on _formHide for later runs.
			if (!_testing)
			{
				btnStart.Text = JcLang.GetString("FormMain.btnStart.Text2");
				_testing = true;
				lblSpeedTest.Text = JcLang.GetString("FormMain.SpeedTesting");
				if (string.IsNullOrEmpty(_formHide.SpeedTestUrl))
				{
					_formHide.SpeedTestUrl = _formHide.Shareware.GetSpeedTestUrl();
				}
				_speedTestStartTime = DateTime.Now;
				_speedTestLastTime = _speedTestStartTime;
				_speedTestReceived = 0;
				_speedTestTotal = 0;
				_speeds = new List<double>();
				pbSpeedTest.Value = 0;
				// Each test downloads to a new GUID-named file in TEMP, so two runs never share a
				// file; the file travels as the user state and is deleted when the test ends.
				string tempFileName = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Guid.NewGuid().ToString());
				
				_sc.DownloadFileAsync(new Uri(_formHide.SpeedTestUrl), tempFileName, tempFileName);
			}
			else
			{
				// After CancelAsync, WebClient still raises DownloadFileCompleted, so cancelling
				// ends the test through the same completion handler.
				_sc.CancelAsync();
			}
		}

		/// <summary>
		/// Progress is based on time, not bytes: the bar fills over 20 seconds. Example: 5 s
		/// elapsed gives 25%. One speed sample is added per progress event, and after 20 s the
		/// download is cancelled, which ends the test.
		/// </summary>
		private void sc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			double totalSeconds = (DateTime.Now - _speedTestStartTime).TotalSeconds;
			int percent = (int)(totalSeconds * 100 / 20);
			pbSpeedTest.Value = percent > 100 ? 100 : percent;
			if (totalSeconds > 20)
			{
				_sc.CancelAsync();
			}
			else
			{
				_speeds.Add(_currentRecvSpeed);
				lblSpeed.Text = string.Format(JcLang.GetString("FormMain.lblSpeed.Text"), Utility.GetSpeedString(_currentRecvSpeed));
			}
		}

		/// <summary>
		/// Runs after completion, error or cancel alike. It deletes the temporary file (File.Delete
		/// does not throw if the file is missing), sorts the samples and averages the highest five.
		/// Example: samples 1 through 7 average 3, 4, 5, 6, 7 to 5. No samples gives 0.
		/// </summary>
		private void sc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			File.Delete((string)e.UserState);
			_speeds.Sort();
			double sum = 0;
			int count = 0;
			for (int i = _speeds.Count - 1; i >= 0; i--)
			{
				sum += _speeds[i];
				count++;
				if (count >= 5)
				{
					break;
				}
			}
			double speed = count == 0 ? 0 : sum / count;
			lblSpeedTest.Text = GetSpeedTestResult(speed);
			lblSpeed.Text = string.Format(JcLang.GetString("FormMain.lblSpeed.Text"), "");
			btnStart.Text = JcLang.GetString("FormMain.btnStart.Text");
			_testing = false;
		}

		/// <summary>
		/// The input is bytes per second; ×8 gives bits per second. The result is compared with
		/// binary tiers from 512K (524288) to 20M, each with a ±10% band counted as equal. Example:
		/// 150000 B/s gives 1,200,000 bits, which is above the 1M band's top of 1,153,433.6 and
		/// below 2M's lower bound of 1,887,436.8, so it reads "between 1M and 2M".
		/// </summary>
		private string GetSpeedTestResult(double speed)
		{
			speed = speed * 8;
			double accuracy = 0.1;
			if (speed < 524288 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedLessThan"), "512K");
			}
			else if (speed >= 524288 * (1 - accuracy) && speed < 524288 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "512K");
			}
			else if (speed < 1048576 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "512K", "1M");
			}
			else if (speed >= 1048576 * (1 - accuracy) && speed < 1048576 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "1M");
			}
			else if (speed < 2097152 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "1M", "2M");
			}
			else if (speed >= 2097152 * (1 - accuracy) && speed < 2097152 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "2M");
			}
			else if (speed < 3145728 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "2M", "3M");
			}
			else if (speed >= 3145728 * (1 - accuracy) && speed < 3145728 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "3M");
			}
			else if (speed < 4194304 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "3M", "4M");
			}
			else if (speed >= 4194304 * (1 - accuracy) && speed < 4194304 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "4M");
			}
			else if (speed < 10485760 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "4M", "10M");
			}
			else if (speed >= 10485760 * (1 - accuracy) && speed < 10485760 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "10M");
			}
			else if (speed < 20971520 * (1 - accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedBetween"), "10M", "20M");
			}
			else if (speed >= 20971520 * (1 - accuracy) && speed < 20971520 * (1 + accuracy))
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedIs"), "20M");
			}
			else
			{
				return string.Format(JcLang.GetString("FormMain.YourSpeedGreaterThan"), "20M");
			}
		}
		
		// 改变监控选项，刷新列表
		private void tsNetMonitor_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Makes the four buttons behave like radio buttons. Clicking the checked one does
			// nothing. A new choice unchecks and unbolds the others, bolds itself and reloads the
			// list with clearing, so rows from the previous dictionary are not merged into the new
			// view.
			Font boldFont = new Font(tsNetMonitor.Font, FontStyle.Bold);
			if (e.ClickedItem == tsbNetMonitorUser)
			{
				if (!tsbNetMonitorUser.Checked)
				{
					tsbNetMonitorSystem.Checked = false;
					tsbNetMonitorClosed.Checked = false;
					tsbNetMonitorAll.Checked = false;
					tsbNetMonitorSystem.Font = tsNetMonitor.Font;
					tsbNetMonitorClosed.Font = tsNetMonitor.Font;
					tsbNetMonitorAll.Font = tsNetMonitor.Font;
					tsbNetMonitorUser.Checked = true;
					tsbNetMonitorUser.Font = boldFont;
					RefreshListView(_formHide.UserPuis, true);
				}
			}
			else if (e.ClickedItem == tsbNetMonitorSystem)
			{
				if (!tsbNetMonitorSystem.Checked)
				{
					tsbNetMonitorUser.Checked = false;
					tsbNetMonitorClosed.Checked = false;
					tsbNetMonitorAll.Checked = false;
					tsbNetMonitorUser.Font = tsNetMonitor.Font;
					tsbNetMonitorClosed.Font = tsNetMonitor.Font;
					tsbNetMonitorAll.Font = tsNetMonitor.Font;
					tsbNetMonitorSystem.Checked = true;
					tsbNetMonitorSystem.Font = boldFont;
					RefreshListView(_formHide.SystemPuis, true);
				}
			}
			else if (e.ClickedItem == tsbNetMonitorClosed)
			{
				if (!tsbNetMonitorClosed.Checked)
				{
					tsbNetMonitorUser.Checked = false;
					tsbNetMonitorSystem.Checked = false;
					tsbNetMonitorAll.Checked = false;
					tsbNetMonitorUser.Font = tsNetMonitor.Font;
					tsbNetMonitorSystem.Font = tsNetMonitor.Font;
					tsbNetMonitorAll.Font = tsNetMonitor.Font;
					tsbNetMonitorClosed.Checked = true;
					tsbNetMonitorClosed.Font = boldFont;
					RefreshListView(_formHide.ClosedPuis, true);
				}
			}
			else if (e.ClickedItem == tsbNetMonitorAll)
			{
				if (!tsbNetMonitorAll.Checked)
				{
					tsbNetMonitorUser.Checked = false;
					tsbNetMonitorSystem.Checked = false;
					tsbNetMonitorClosed.Checked = false;
					tsbNetMonitorUser.Font = tsNetMonitor.Font;
					tsbNetMonitorSystem.Font = tsNetMonitor.Font;
					tsbNetMonitorClosed.Font = tsNetMonitor.Font;
					tsbNetMonitorAll.Checked = true;
					tsbNetMonitorAll.Font = boldFont;
					RefreshListView(_formHide.AllPuis, true);
				}
			}
		}
		
		/// <summary>
		/// The menu is cancelled when nothing is selected. Kill is disabled for a record whose
		/// process id is 0.
		/// </summary>
		private void cms_Opening(object sender, CancelEventArgs e)
		{
			if (lvProcesses.SelectedItems.Count == 0)
			{
				e.Cancel = true;
				return;
			}
			if (lvProcesses.SelectedItems.Count > 0)
			{
				ProcessUsageInfo pui = (ProcessUsageInfo)lvProcesses.SelectedItems[0].Tag;
				miKill.Enabled = pui.iProcessID != 0;
			}
		}
		
		/// <summary>
		/// Only the first selected row is used. The row is removed at once instead of waiting for
		/// the next traffic round.
		/// </summary>
		private void miKill_Click(object sender, EventArgs e)
		{
			if (lvProcesses.SelectedItems.Count > 0)
			{
				ListViewItem item = lvProcesses.SelectedItems[0];
				ProcessUsageInfo pui = (ProcessUsageInfo)item.Tag;
				if (pui.iProcessID != 0)
				{
					// Confirmation is asked only for system processes; user processes are killed
					// without a prompt.
					if (pui.iProcessType == ProcessType_System && MessageBox.Show(JcLang.GetString("FormMain.KillConfirmText"), JcLang.GetString("FormMain.KillConfirmTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						return;
					}
					Utility.KillProcess(pui.iProcessID);
					item.Remove();
				}
			}
		}
		#endregion event handlers
		
		#region chart
		/// <summary>
		/// Only labels with data have an entry in _statInfos, so hovering an empty bar shows
		/// nothing. The popup is placed 2 pixels right of the cursor, with its bottom 2 pixels
		/// above it.
		/// </summary>
		private void chart_ChartHover(object sender, ChartEventArgs e)
		{
			if (_statInfos.ContainsKey(e.XAxis))
			{
				_formStat.StatInfo = _statInfos[e.XAxis];
				Point p = Control.MousePosition;
				p.X += 2;
				p.Y -= _formStat.Height + 2;
				_formStat.Location = p;
				_formStat.Show();
			}
		}

		private void chart_ChartLeave(object sender, ChartEventArgs e)
		{
			// Hidden, not closed, so the same popup can be shown again on the next hover.
			_formStat.Hide();
		}

		/// <summary>
		/// Sets the title for the checked view, then draws. The month title uses the period start,
		/// so when periods begin mid-month, a date before that day shows the previous month. The
		/// week start is computed exactly as in DisplayWeek, and the two must stay in step.
		/// </summary>
		private void RefreshChart()
		{
			if (btnYear.Checked)
			{
				lblChart.Text = string.Format(JcLang.GetString("FormMain.YearChartTitle"), _chartDate.Year);
			}
			else if (btnMonth.Checked)
			{
				int x, y;
				DateTime start = _formHide.GetAccountBeginDate(_chartDate, out x, out y);
				lblChart.Text = string.Format(JcLang.GetString("FormMain.MonthChartTitle"), start.Year, start.Month);
			}
			else if (btnWeek.Checked)
			{
				DateTime begin;
				int week = Utility.GetWeek(_chartDate, out begin);
				begin = begin.AddDays(week * 7);
				lblChart.Text = string.Format(JcLang.GetString("FormMain.WeekChartTitle"), _chartDate.Year, week, begin.ToShortDateString(), begin.AddDays(6).ToShortDateString());
			}
			DisplayChart();
		}

		private void DisplayChart()
		{
			if (btnYear.Checked)
			{
				DisplayYear();
			}
			else if (btnMonth.Checked)
			{
				DisplayMonth();
			}
			else if (btnWeek.Checked)
			{
				DisplayWeek();
			}
		}

		/// <summary>
		/// Twelve x labels, "1" to "12", are all drawn. A month has a bar and a hover entry only if
		/// DictByMonth holds a record for its period start from GetAccountBeginDate(year, month).
		/// </summary>
		private void DisplayYear()
		{
			Dictionary<string, bool> xAxis = new Dictionary<string, bool>();
			for (int i = 0; i < 12; i++)
			{
				xAxis.Add((i + 1).ToString(), true);
			}
			chart.XAxis = xAxis;
			chart.XLabelHeight = 20;
			_statInfos = new Dictionary<string, StatInfo>();
			Dictionary<string, double> values = new Dictionary<string, double>();
			double max = 0;
			for (int i = 0; i < 12; i++)
			{
				DateTime month = _formHide.GetAccountBeginDate(_chartDate.Year, i + 1);
				if (_formHide.DictByMonth != null && _formHide.DictByMonth.ContainsKey(month))
				{
					double value = _formHide.DictByMonth[month].Total.iRecvLen64 + _formHide.DictByMonth[month].Total.iSendLen64;
					values.Add((i + 1).ToString(), value);
					if (value > max)
					{
						max = value;
					}
					StatInfo si = _formHide.DictByMonth[month];
					// FillStatInfo queries the database only when the StatInfo's top lists are
					// still empty; the results stay on the object until RefreshAfterSettings
					// clears them.
					FillStatInfo(si, month, "Month");
					_statInfos.Add((i + 1).ToString(), si);
				}
			}
			chart.Values = values;
			chart.YAxis = GetYAxis(max);
			chart.BarPadding = new Padding(10, 1, 10, 1);
			chart.Refresh();
		}

		/// <summary>
		/// One x label per day of the period, keyed by day of month, with every seventh label
		/// visible. Example: a period from the 15th of a 31-day month shows 15, 22, 29, 5 and 12.
		/// </summary>
		private void DisplayMonth()
		{
			int x, y;
			DateTime start = _formHide.GetAccountBeginDate(_chartDate, out x, out y);
			Dictionary<string, bool> xAxis = new Dictionary<string, bool>();
			for (int i = 0; i < _formHide.GetAccountDays(start); i++)
			{
				xAxis.Add(start.AddDays(i).Day.ToString(), i % 7 == 0);
			}
			chart.XAxis = xAxis;
			chart.XLabelHeight = 20;
			_statInfos = new Dictionary<string, StatInfo>();
			Dictionary<string, double> values = new Dictionary<string, double>();
			double max = 0;
			for (int i = 0; i < _formHide.GetAccountDays(start); i++)
			{
				DateTime date = start.AddDays(i);
				if (_formHide.DictByDate != null && _formHide.DictByDate.ContainsKey(date))
				{
					double value = _formHide.DictByDate[date].Total.iRecvLen64 + _formHide.DictByDate[date].Total.iSendLen64;
					values.Add(date.Day.ToString(), value);
					if (value > max)
					{
						max = value;
					}
					StatInfo si = _formHide.DictByDate[date];
					FillStatInfo(si, date, "Day");
					_statInfos.Add(date.Day.ToString(), si);
				}
			}
			chart.Values = values;
			chart.YAxis = GetYAxis(max);
			chart.BarPadding = new Padding(1);
			chart.Refresh();
		}

		/// <summary>
		/// Keys combine the date and the weekday on two lines, so the label height is doubled to
		/// 40. The same format string keys the axis, the values and _statInfos, which keeps hover
		/// lookups matching.
		/// </summary>
		private void DisplayWeek()
		{
			DateTime begin;
			int week = Utility.GetWeek(_chartDate, out begin);
			begin = begin.AddDays(week * 7);
			Dictionary<string, bool> xAxis = new Dictionary<string, bool>();
			for (int i = 0; i < 7; i++)
			{
				xAxis.Add(begin.AddDays(i).ToString("MM/dd\r\nddd"), true);
			}
			chart.XAxis = xAxis;
			chart.XLabelHeight = 40;
			_statInfos = new Dictionary<string, StatInfo>();
			Dictionary<string, double> values = new Dictionary<string, double>();
			double max = 0;
			for (int i = 0; i < 7; i++)
			{
				DateTime date = begin.AddDays(i);
				if (_formHide.DictByDate != null && _formHide.DictByDate.ContainsKey(date))
				{
					double value = _formHide.DictByDate[date].Total.iRecvLen64 + _formHide.DictByDate[date].Total.iSendLen64;
					values.Add(date.ToString("MM/dd\r\nddd"), value);
					if (value > max)
					{
						max = value;
					}
					StatInfo si = _formHide.DictByDate[date];
					FillStatInfo(si, date, "Day");
					_statInfos.Add(date.ToString("MM/dd\r\nddd"), si);
				}
			}
			chart.Values = values;
			chart.YAxis = GetYAxis(max);
			chart.BarPadding = new Padding(20, 1, 20, 1);
			chart.Refresh();
		}

		/// <summary>
		/// The top starts at 1024 and doubles until it is at least max. Gridlines sit at quarters,
		/// and 0 and the top are unlabeled. Example: max 5000 gives a top of 8192 and labels at
		/// 2048, 4096 and 6144. An empty chart (max 0) keeps a top of 1024.
		/// </summary>
		private static Dictionary<double, string> GetYAxis(double max)
		{
			Dictionary<double, string> yAxis = new Dictionary<double, string>();
			double top = 1024;
			while (max > top)
			{
				top *= 2;
			}
			yAxis.Add(0, "");
			yAxis.Add(top / 4, Utility.GetTrafficString(top / 4));
			yAxis.Add(top / 2, Utility.GetTrafficString(top / 2));
			yAxis.Add(top / 4 * 3, Utility.GetTrafficString(top / 4 * 3));
			yAxis.Add(top, "");
			return yAxis;
		}

		/// <summary>
		/// Only "Day" and "Month" fill the lists; any other type leaves them null, so the query is
		/// tried again on the next call.
		/// </summary>
		private void FillStatInfo(StatInfo si, DateTime dt, string type)
		{
			if (si.MostDownload == null || si.MostUpload == null)
			{
				if (type == "Day")
				{
					si.MostDownload = GetMostDownloadByDay(dt);
					si.MostUpload = GetMostUploadByDay(dt);
				}
				else if (type == "Month")
				{
					si.MostDownload = GetMostDownloadByMonth(dt);
					si.MostUpload = GetMostUploadByMonth(dt);
				}
			}
		}

		/// <summary>
		/// Opens a new connection to the current database on each call and returns up to three rows
		/// of type All for exactly this date, highest received first. User-mode processes only
		/// unless DisplaySystemInChart is set; the extra parameter is added only in the query that
		/// uses it.
		/// </summary>
		private List<ProcessUsageInfo> GetMostDownloadByDay(DateTime dt)
		{
			List<ProcessUsageInfo> puis = new List<ProcessUsageInfo>();
			using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _formHide.Config.CurrentDbPath)))
			{
				conn.Open();
				string sql;
				if (!_formHide.Config.DisplaySystemInChart)
				{
					sql = "select * from ProcessUsageInfo where iType = @iType and iProcessType = @iProcessType and Date = @Date order by iRecvLen64 desc limit 3";
				}
				else
				{
					sql = "select * from ProcessUsageInfo where iType = @iType and Date = @Date order by iRecvLen64 desc limit 3";
				}
				using (SQLiteCommand command = new SQLiteCommand(sql, conn))
				{
					command.Parameters.Add("@iType", DbType.Int32).Value = (int)ItemType.All;
					if (!_formHide.Config.DisplaySystemInChart)
					{
						command.Parameters.Add("@iProcessType", DbType.Int32).Value = (int)ProcessUsageInfoProcessType.UserMode;
					}
					// Matching is by equality, so the stored Date must equal dt exactly, including
					// its time part.
					command.Parameters.Add("@Date", DbType.DateTime).Value = dt;
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							ProcessUsageInfo p = new ProcessUsageInfo();
							p.iType = Convert.ToInt32(reader["iType"]);
							p.iProcessType = Convert.ToInt32(reader["iProcessType"]);
							p.strProcessName = Convert.ToString(reader["strProcessName"]);
							p.iRecvLen64 = Convert.ToUInt64(reader["iRecvLen64"]);
							p.iSendLen64 = Convert.ToUInt64(reader["iSendLen64"]);
							puis.Add(p);
						}
					}
				}
			}
			return puis;
		}

		/// <summary>
		/// Same as GetMostDownloadByDay, but ordered by sent bytes.
		/// </summary>
		private List<ProcessUsageInfo> GetMostUploadByDay(DateTime dt)
		{
			List<ProcessUsageInfo> puis = new List<ProcessUsageInfo>();
			using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _formHide.Config.CurrentDbPath)))
			{
				conn.Open();
				string sql;
				if (!_formHide.Config.DisplaySystemInChart)
				{
					sql = "select * from ProcessUsageInfo where iType = @iType and iProcessType = @iProcessType and Date = @Date order by iSendLen64 desc limit 3";
				}
				else
				{
					sql = "select * from ProcessUsageInfo where iType = @iType and Date = @Date order by iSendLen64 desc limit 3";
				}
				using (SQLiteCommand command = new SQLiteCommand(sql, conn))
				{
					command.Parameters.Add("@iType", DbType.Int32).Value = (int)ItemType.All;
					if (!_formHide.Config.DisplaySystemInChart)
					{
						command.Parameters.Add("@iProcessType", DbType.Int32).Value = (int)ProcessUsageInfoProcessType.UserMode;
					}
					command.Parameters.Add("@Date", DbType.DateTime).Value = dt;
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							ProcessUsageInfo p = new ProcessUsageInfo();
							p.iType = Convert.ToInt32(reader["iType"]);
							p.iProcessType = Convert.ToInt32(reader["iProcessType"]);
							p.strProcessName = Convert.ToString(reader["strProcessName"]);
							p.iRecvLen64 = Convert.ToUInt64(reader["iRecvLen64"]);
							p.iSendLen64 = Convert.ToUInt64(reader["iSendLen64"]);
							puis.Add(p);
						}
					}
				}
			}
			return puis;
		}

		/// <summary>
		/// Sums traffic per process over the period and returns the top three by the summed
		/// received column. The columns are read through their Recv and Send aliases rather than
		/// the stored names.
		/// </summary>
		private List<ProcessUsageInfo> GetMostDownloadByMonth(DateTime begin)
		{
			List<ProcessUsageInfo> puis = new List<ProcessUsageInfo>();
			using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _formHide.Config.CurrentDbPath)))
			{
				conn.Open();
				string sql;
				if (!_formHide.Config.DisplaySystemInChart)
				{
					sql = "select iType, iProcessType, strProcessName, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where iType = @iType and iProcessType = @iProcessType and Date >= @Date1 and Date < @Date2 group by iType, iProcessType, strProcessName order by Recv desc limit 3";
				}
				else
				{
					sql = "select iType, iProcessType, strProcessName, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where iType = @iType and Date >= @Date1 and Date < @Date2 group by iType, iProcessType, strProcessName order by Recv desc limit 3";
				}
				using (SQLiteCommand command = new SQLiteCommand(sql, conn))
				{
					command.Parameters.Add("@iType", DbType.Int32).Value = (int)ItemType.All;
					if (!_formHide.Config.DisplaySystemInChart)
					{
						command.Parameters.Add("@iProcessType", DbType.Int32).Value = (int)ProcessUsageInfoProcessType.UserMode;
					}
					command.Parameters.Add("@Date1", DbType.DateTime).Value = begin;
					// The range is half-open, ending before the next period start, so that
					// period's first day is excluded.
					command.Parameters.Add("@Date2", DbType.DateTime).Value = _formHide.GetNextAccountBeginDate(begin);
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							ProcessUsageInfo p = new ProcessUsageInfo();
							p.iType = Convert.ToInt32(reader["iType"]);
							p.iProcessType = Convert.ToInt32(reader["iProcessType"]);
							p.strProcessName = Convert.ToString(reader["strProcessName"]);
							p.iRecvLen64 = Convert.ToUInt64(reader["Recv"]);
							p.iSendLen64 = Convert.ToUInt64(reader["Send"]);
							puis.Add(p);
						}
					}
				}
			}
			return puis;
		}

		/// <summary>
		/// Same grouping as GetMostDownloadByMonth, ordered by the summed sent column.
		/// </summary>
		private List<ProcessUsageInfo> GetMostUploadByMonth(DateTime begin)
		{
			List<ProcessUsageInfo> puis = new List<ProcessUsageInfo>();
			using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _formHide.Config.CurrentDbPath)))
			{
				conn.Open();
				string sql;
				if (!_formHide.Config.DisplaySystemInChart)
				{
					sql = "select iType, iProcessType, strProcessName, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where iType = @iType and iProcessType = @iProcessType and Date >= @Date1 and Date < @Date2 group by iType, iProcessType, strProcessName order by Send desc limit 3";
				}
				else
				{
					sql = "select iType, iProcessType, strProcessName, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where iType = @iType and Date >= @Date1 and Date < @Date2 group by iType, iProcessType, strProcessName order by Send desc limit 3";
				}
				using (SQLiteCommand command = new SQLiteCommand(sql, conn))
				{
					command.Parameters.Add("@iType", DbType.Int32).Value = (int)ItemType.All;
					if (!_formHide.Config.DisplaySystemInChart)
					{
						command.Parameters.Add("@iProcessType", DbType.Int32).Value = (int)ProcessUsageInfoProcessType.UserMode;
					}
					command.Parameters.Add("@Date1", DbType.DateTime).Value = begin;
					command.Parameters.Add("@Date2", DbType.DateTime).Value = _formHide.GetNextAccountBeginDate(begin);
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							ProcessUsageInfo p = new ProcessUsageInfo();
							p.iType = Convert.ToInt32(reader["iType"]);
							p.iProcessType = Convert.ToInt32(reader["iProcessType"]);
							p.strProcessName = Convert.ToString(reader["strProcessName"]);
							p.iRecvLen64 = Convert.ToUInt64(reader["Recv"]);
							p.iSendLen64 = Convert.ToUInt64(reader["Send"]);
							puis.Add(p);
						}
					}
				}
			}
			return puis;
		}
		#endregion chart
		
		#region connections
		/// <summary>
		/// Takes a fresh snapshot, regroups it by process id and updates both info labels. It then
		/// drops rows no longer in the snapshot, appends rows for new connections and rewrites the
		/// state of rows whose state changed. Each row is matched against the whole snapshot, so
		/// the work grows with rows × connections.
		/// </summary>
		private void LoadConnections()
		{
			List<TcpUdpConnection> connections = ManagedIpHelper.GetConnections();
			Dictionary<int, List<TcpUdpConnection>> dict = new Dictionary<int, List<TcpUdpConnection>>();
			foreach (TcpUdpConnection connection in connections)
			{
				if (!dict.ContainsKey(connection.ProcessId))
				{
					dict.Add(connection.ProcessId, new List<TcpUdpConnection>());
				}
				dict[connection.ProcessId].Add(connection);
			}
			_connections = dict;
			// Both labels use the row count from before this pass changes the list, so that figure
			// trails the snapshot by one tick.
			lblMonitorInfo.Text = string.Format(JcLang.GetString("FormMain.lblMonitorInfo.Text"), _formHide.AllPuis == null ? 0 : _formHide.AllPuis.Count, lvConnections.Items.Count);
			lblConnectionsInfo.Text = string.Format(JcLang.GetString("FormMain.lblConnectionsInfo.Text"), _connections.Keys.Count, lvConnections.Items.Count);

			// Walks backwards so RemoveAt does not skip the next row.
			for (int i = lvConnections.Items.Count - 1; i >= 0; i--)
			{
				TcpUdpConnection tuc = lvConnections.Items[i].Tag as TcpUdpConnection;
				TcpUdpConnection found = GetTcpRowInTable(tuc, connections);
				if (found == null)
				{
					lvConnections.Items.RemoveAt(i);
				}
			}

			foreach (TcpUdpConnection connection in connections)
			{
				ListViewItem item = GetItemInListView(connection);
				if (item == null)
				{
					ProcessInfoEx processInfo = Utility.GetProcessInfoEx(connection.ProcessId, null);
					// A connection whose process info comes back null gets no row. It is tried
					// again on the next tick, because it still has no matching row then.
					if (processInfo != null)
					{
						item = new ListViewItem(processInfo.Name);
						item.Tag = connection;
						if (processInfo.Icon != null)
						{
							if (!il.Images.ContainsKey(processInfo.Path))
							{
								il.Images.Add(processInfo.Path, processInfo.Icon);
							}
							item.ImageKey = processInfo.Path;
						}
						else
						{
							item.ImageIndex = 0;
						}
						item.SubItems.Add(connection.ProtocolType.ToString().ToUpper());
						item.SubItems.Add(connection.LocalEndPoint.Address.ToString());
						item.SubItems.Add(connection.LocalEndPoint.Port.ToString());
						item.SubItems.Add(connection.RemoteEndPoint.Address.ToString());
						item.SubItems.Add(connection.RemoteEndPoint.Port.ToString());
						item.SubItems.Add(connection.State.ToString());
						lvConnections.Items.Add(item);
					}
				}
				else
				{
					TcpUdpConnection tuc = item.Tag as TcpUdpConnection;
					// State is not part of the match, so a change of state only rewrites the state
					// column in place, and the row keeps the new state to compare with.
					if (tuc.State != connection.State)
					{
						item.SubItems[6].Text = connection.State.ToString();
						item.Tag = connection;
					}
				}
			}
		}
		
		/// <summary>
		/// Finds the snapshot entry with the same process id, protocol and local and remote address
		/// and port. State is deliberately left out. Returns the first match, or null.
		/// </summary>
		private TcpUdpConnection GetTcpRowInTable(TcpUdpConnection c, List<TcpUdpConnection> l)
		{
			foreach (TcpUdpConnection connection in l)
			{
				if (c.ProcessId == connection.ProcessId
				    && c.ProtocolType == connection.ProtocolType
				    && c.LocalEndPoint.Address.Equals(connection.LocalEndPoint.Address)
				    && c.LocalEndPoint.Port == connection.LocalEndPoint.Port
				    && c.RemoteEndPoint.Address.Equals(connection.RemoteEndPoint.Address)
				    && c.RemoteEndPoint.Port == connection.RemoteEndPoint.Port)
				{
					return connection;
				}
			}
			return null;
		}
		
		/// <summary>
		/// The same comparison as GetTcpRowInTable, run over the list's rows. Every row created in
		/// LoadConnections carries a TcpUdpConnection in its Tag.
		/// </summary>
		private ListViewItem GetItemInListView(TcpUdpConnection c)
		{
			foreach (ListViewItem item in lvConnections.Items)
			{
				TcpUdpConnection tuc = item.Tag as TcpUdpConnection;
				if (c.ProcessId == tuc.ProcessId
				    && c.ProtocolType == tuc.ProtocolType
				    && c.LocalEndPoint.Address.Equals(tuc.LocalEndPoint.Address)
				    && c.LocalEndPoint.Port == tuc.LocalEndPoint.Port
				    && c.RemoteEndPoint.Address.Equals(tuc.RemoteEndPoint.Address)
				    && c.RemoteEndPoint.Port == tuc.RemoteEndPoint.Port)
				{
					return item;
				}
			}
			return null;
		}
		#endregion connections
		
		/// <summary>
		/// Rereads the database, clears each cached top-three list so FillStatInfo queries again
		/// under the new settings, then redraws the alarm panel and chart and rebuilds the
		/// statement links. All of this is skipped while _statInfos is still null, that is, before
		/// any chart has been drawn.
		/// </summary>
		public void RefreshAfterSettings()
		{
			_formHide.ReadDb();
			if (_statInfos != null)
			{
				foreach (StatInfo si in _statInfos.Values)
				{
					si.MostDownload = null;
					si.MostUpload = null;
				}
				RefreshAlarm();
				RefreshChart();
	
				InitStatementsRange();
			}
		}
		
		#region language resource
		/// <summary>
		/// Applies the current language's texts. Prev and Next tooltips follow the checked chart
		/// type. Button image file names are also looked up through JcLang, so each language can
		/// ship its own images under the BandwidthGuard.res. prefix.
		/// </summary>
		public void LoadString()
		{
			pnlTop.Text = _formHide.Config.Product;
			tt.SetToolTip(btnYear, JcLang.GetString("FormMain.btnYear.ToolTip"));
			tt.SetToolTip(btnMonth, JcLang.GetString("FormMain.btnMonth.ToolTip"));
			tt.SetToolTip(btnWeek, JcLang.GetString("FormMain.btnWeek.ToolTip"));
			if (btnMonth.Checked)
			{
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevMonth"));
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextMonth"));
			}
			else if (btnWeek.Checked)
			{
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevWeek"));
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextWeek"));
			}
			else if (btnYear.Checked)
			{
				tt.SetToolTip(btnPrev, JcLang.GetString("FormMain.PrevYear"));
				tt.SetToolTip(btnNext, JcLang.GetString("FormMain.NextYear"));
			}
			lblMonitorSpeed.Text = JcLang.GetString("FormMain.lblMonitorSpeed.Text");
			lblMonitorTotalTraffic.Text = JcLang.GetString("FormMain.lblMonitorTotalTraffic.Text");
			lblMonitorSpeedRecv.Text = JcLang.GetString("FormMain.lblMonitorSpeedRecv.Text");
			lblMonitorSpeedSend.Text = JcLang.GetString("FormMain.lblMonitorSpeedSend.Text");
			lblMonitorTotalTrafficRecv.Text = JcLang.GetString("FormMain.lblMonitorTotalTrafficRecv.Text");
			lblMonitorTotalTrafficSend.Text = JcLang.GetString("FormMain.lblMonitorTotalTrafficSend.Text");
			tsbNetMonitorUser.Text = JcLang.GetString("FormMain.tsbNetMonitorUser.Text");
			tsbNetMonitorSystem.Text = JcLang.GetString("FormMain.tsbNetMonitorSystem.Text");
			tsbNetMonitorClosed.Text = JcLang.GetString("FormMain.tsbNetMonitorClosed.Text");
			tsbNetMonitorAll.Text = JcLang.GetString("FormMain.tsbNetMonitorAll.Text");
			tsbNetMonitorUser.ToolTipText = JcLang.GetString("FormMain.tsbNetMonitorUser.ToolTipText");
			tsbNetMonitorSystem.ToolTipText = JcLang.GetString("FormMain.tsbNetMonitorSystem.ToolTipText");
			tsbNetMonitorClosed.ToolTipText = JcLang.GetString("FormMain.tsbNetMonitorClosed.ToolTipText");
			tsbNetMonitorAll.ToolTipText = JcLang.GetString("FormMain.tsbNetMonitorAll.ToolTipText");
			chName.Text = JcLang.GetString("FormMain.chName.Text");
			chRecvSpeed.Text = JcLang.GetString("FormMain.chRecvSpeed.Text");
			chSendSpeed.Text = JcLang.GetString("FormMain.chSendSpeed.Text");
			chRecvTraffic.Text = JcLang.GetString("FormMain.chRecvTraffic.Text");
			chSendTraffic.Text = JcLang.GetString("FormMain.chSendTraffic.Text");
			chStatus.Text = JcLang.GetString("FormMain.chStatus.Text");
			chType.Text = JcLang.GetString("FormMain.chType.Text");
			chDesc.Text = JcLang.GetString("FormMain.chDesc.Text");
			miKill.Text = JcLang.GetString("FormMain.miKill.Text");
			chProcess.Text = JcLang.GetString("FormMain.chProcess.Text");
			chProtocol.Text = JcLang.GetString("FormMain.chProtocol.Text");
			chLocalIp.Text = JcLang.GetString("FormMain.chLocalIp.Text");
			chLocalPort.Text = JcLang.GetString("FormMain.chLocalPort.Text");
			chRemoteIp.Text = JcLang.GetString("FormMain.chRemoteIp.Text");
			chRemotePort.Text = JcLang.GetString("FormMain.chRemotePort.Text");
			chState.Text = JcLang.GetString("FormMain.chState.Text");
			btnStart.Text = JcLang.GetString("FormMain.btnStart.Text");
			lblSpeedTest.Text = JcLang.GetString("FormMain.lblSpeedTest.Text");
			lblSpeed.Text = string.Format(JcLang.GetString("FormMain.lblSpeed.Text"), "");
			cbAlarm.Text = JcLang.GetString("FormMain.cbAlarm.Text");
			miHelp.Text = JcLang.GetString("FormMain.miHelp.Text");
			miHelpAbout.Text = JcLang.GetString("FormMain.miHelpAbout.Text");
			miHelpSpecialThanks.Text = JcLang.GetString("FormMain.miHelpSpecialThanks.Text");
			miHelpHelp.Text = JcLang.GetString("FormMain.miHelpHelp.Text");
			miHelpWhatsNew.Text = JcLang.GetString("FormMain.miHelpWhatsNew.Text");
			miHelpDonate.Text = JcLang.GetString("FormMain.miHelpDonate.Text");
			miSettings.Text = JcLang.GetString("FormMain.miSettings.Text");
			// A looked-up name that is not an embedded resource yields a null stream, and
			// Image.FromStream throws.
			btnNetUsage.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netusage1.png"))));
			btnNetUsage.CheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netusage2.png"))));
			btnNetUsage.OverImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netusage3.png"))));
			btnNetUsage.Refresh();
			btnNetMonitor.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netmonitor1.png"))));
			btnNetMonitor.CheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netmonitor2.png"))));
			btnNetMonitor.OverImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("netmonitor3.png"))));
			btnNetMonitor.Refresh();
			btnConnections.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("connections1.png"))));
			btnConnections.CheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("connections2.png"))));
			btnConnections.OverImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("connections3.png"))));
			btnConnections.Refresh();
			btnSpeedTest.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("speedtest1.png"))));
			btnSpeedTest.CheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("speedtest2.png"))));
			btnSpeedTest.OverImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("speedtest3.png"))));
			btnSpeedTest.Refresh();
			btnStatements.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("statements1.png"))));
			btnStatements.CheckedImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("statements2.png"))));
			btnStatements.OverImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("BandwidthGuard.res.{0}", JcLang.GetString("statements3.png"))));
			btnStatements.Refresh();
			lblStatementsTitle.Text = JcLang.GetString("FormMain.lblStatementsTitle.Text");
			lblStatements.Text = JcLang.GetString("FormMain.lblStatements.Text");
			lblStatementsView.Text = JcLang.GetString("FormMain.lblStatementsView.Text");
			lblAcrobat.Text = JcLang.GetString("FormMain.lblAcrobat.Text");
			llDownload.Text = JcLang.GetString("FormMain.llDownload.Text");
			lblCustomPeriod.Text = JcLang.GetString("FormMain.lblCustomPeriod.Text");
			btnCreateStatement.Text = JcLang.GetString("FormMain.btnCreateStatement.Text");
			miDonate1.Text = JcLang.GetString("FormMain.miDonate.Text");
			miDonate2.Text = JcLang.GetString("FormMain.miDonate.Text");
			miDonate3.Text = JcLang.GetString("FormMain.miDonate.Text");
			miDonate4.Text = JcLang.GetString("FormMain.miDonate.Text");
			miDonate5.Text = JcLang.GetString("FormMain.miDonate.Text");
			miTranslate1.Text = JcLang.GetString("FormMain.miTranslate.Text");
			miTranslate2.Text = JcLang.GetString("FormMain.miTranslate.Text");
			miTranslate3.Text = JcLang.GetString("FormMain.miTranslate.Text");
			miTranslate4.Text = JcLang.GetString("FormMain.miTranslate.Text");
			miTranslate5.Text = JcLang.GetString("FormMain.miTranslate.Text");
		}
		#endregion language resource

		#region menu
		/// <summary>
		/// Runs on the thread started in FormMain_Load.
		/// </summary>
		private void Donate()
		{
			_formHide.Shareware.Donate();
		}

		private void miHelpAbout_Click(object sender, EventArgs e)
		{
			CucuFormAbout2 f = new CucuFormAbout2();
			f.Shareware = _formHide.Shareware;
			f.ShowDialog();
		}

		private void miHelpSpecialThanks_Click(object sender, EventArgs e)
		{
			JcUtility.Open("http://www.vendor.example/netguard_SpecialThanks.aspx");
		}

		private void miHelpHelp_Click(object sender, EventArgs e)
		{
			JcUtility.Open("http://www.vendor.example/netguard.aspx#Net_Guard_User_Guide");
		}

		private void miHelpWhatsNew_Click(object sender, EventArgs e)
		{
			CucuFormWhatsNew f = new CucuFormWhatsNew();
			f.ShowDialog();
		}

		private void miHelpDonate_Click(object sender, EventArgs e)
		{
			_formHide.Shareware.BuyNow();
		}

		/// <summary>
		/// On OK, switches the language, reapplies strings on this form, FormHide and the stat
		/// popup, then refreshes data. The using block disposes the dialog either way.
		/// </summary>
		private void miSettings_Click(object sender, EventArgs e)
		{
			using (FormSettings fs = new FormSettings(_formHide.Config, _formHide.Shareware, _formHide))
			{
				if (fs.ShowDialog() == DialogResult.OK)
				{
					JcLang.Current = _formHide.Config.Language;
					LoadString();
					_formHide.LoadString();
					_formStat.LoadString();
					RefreshAfterSettings();
				}
			}
		}
		#endregion menu

		#region Statements
		/// <summary>
		/// Removes every previously added statements control, then lays out a row of underlined
		/// year links starting at (25, 119), scaled by _scaleFactor. Each year takes 35 units, and
		/// each "|" separator before a later year adds 10. Example, unscaled with two years: first
		/// link at 25, separator at 60, second link at 70. The first year is then selected.
		/// </summary>
		private void InitStatementsRange()
		{
			foreach (Control c in _allStatementsControls)
			{
				tpStatements.Controls.Remove(c);
			}
			_allStatementsControls.Clear();
			_statementsLabels = new Dictionary<Label, Dictionary<int, object>>();
			Dictionary<int, Dictionary<int, object>> dict = _formHide.GetStatementsRange();
			int i = 0;
			int x = (int)(25 * _scaleFactor.Width);
			int y = (int)(119 * _scaleFactor.Height);
			Label lblFirst = null;

			foreach (int year in dict.Keys)
			{
				if (i > 0)
				{
					Label sepa = new Label();
					sepa.Text = "|";
					sepa.Location = new Point(x, y);
					sepa.AutoSize = true;
					tpStatements.Controls.Add(sepa);
					_allStatementsControls.Add(sepa);
					x += (int)(10 * _scaleFactor.Width);
				}
				Label lblYear = new Label();
				lblYear.Text = year.ToString();
				lblYear.Tag = year;
				lblYear.Font = new Font(tpStatements.Font, FontStyle.Underline);
				lblYear.Location = new Point(x, y);
				lblYear.AutoSize = true;
				lblYear.Cursor = Cursors.Hand;
				lblYear.Click += new EventHandler(lblYear_Click);
				tpStatements.Controls.Add(lblYear);
				_allStatementsControls.Add(lblYear);
				_statementsLabels.Add(lblYear, dict[year]);
				if (i == 0)
				{
					lblFirst = lblYear;
				}
				i++;
				x += (int)(35 * _scaleFactor.Width);
			}

			if (lblFirst != null)
			{
				// Calling the click handler directly builds the month links for the first year,
				// using the same code as a real click.
				lblYear_Click(lblFirst, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Bolds the clicked year and underlines the rest, removes the previous month controls,
		/// then adds one bullet and one month link per month key, 20 units apart from y = 150. Each
		/// link's Tag holds the period start from GetAccountBeginDate, while its text is the
		/// calendar month's abbreviated name in the current culture.
		/// </summary>
		private void lblYear_Click(object sender, EventArgs e)
		{
			foreach (Label l in _statementsLabels.Keys)
			{
				if (l == sender)
				{
					l.Font = new Font(tpStatements.Font, FontStyle.Bold);
				}
				else
				{
					l.Font = new Font(tpStatements.Font, FontStyle.Underline);
				}
			}
			foreach (Label l in _monthLabels)
			{
				tpStatements.Controls.Remove(l);
				_allStatementsControls.Remove(l);
			}
			_monthLabels.Clear();
			Label lb = sender as Label;
			int x = (int)(25 * _scaleFactor.Width);
			int y = (int)(150 * _scaleFactor.Height);
			foreach (int month in _statementsLabels[lb].Keys)
			{
				Label point = new Label();
				point.Text = "●";
				point.ForeColor = Color.DarkRed;
				point.Location = new Point(x, y);
				point.AutoSize = true;
				tpStatements.Controls.Add(point);
				_monthLabels.Add(point);
				_allStatementsControls.Add(point);
				
				Label lblMonth = new Label();
				DateTime date = _formHide.GetAccountBeginDate((int)lb.Tag, month);
				lblMonth.Tag = date;
				lblMonth.Text = new DateTime((int)lb.Tag, month, 1).ToString("MMM");
				lblMonth.Font = new Font(tpStatements.Font, FontStyle.Underline);
				lblMonth.Location = new Point(x + (int)(16 * _scaleFactor.Width), y);
				lblMonth.AutoSize = true;
				lblMonth.Cursor = Cursors.Hand;
				lblMonth.Click += new EventHandler(lblMonth_Click);
				tpStatements.Controls.Add(lblMonth);
				_monthLabels.Add(lblMonth);
				_allStatementsControls.Add(lblMonth);

				y += (int)(20 * _scaleFactor.Height);
			}
		}

		/// <summary>
		/// Creates the statement for one whole period, from its start through the day before the
		/// next period starts. Example: a period starting 1 March runs to 31 March.
		/// </summary>
		private void lblMonth_Click(object sender, EventArgs e)
		{
			Label lb = sender as Label;
			DateTime start = (DateTime)lb.Tag;
			_formHide.CreatePdfStatements(start, _formHide.GetNextAccountBeginDate(start).AddDays(-1));
		}

		private void lblDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			JcUtility.Open("http://get.adobe.com/reader/");
		}

		private void btnCreateStatement_Click(object sender, EventArgs e)
		{
			// Uses the two picker values as they stand, with no check that the begin date is
			// before the end date.
			_formHide.CreatePdfStatements(dtpBegin.Value, dtpEnd.Value);
		}
		#endregion Statements

		private void miDonate_Click(object sender, EventArgs e)
		{
			// Same action as the Help menu's donate item.
			_formHide.Shareware.BuyNow();
		}

		private void miTranslate_Click(object sender, EventArgs e)
		{
			// Opens the same page as the special-thanks menu item.
			JcUtility.Open("http://www.vendor.example/netguard_SpecialThanks.aspx");
		}
	}
}
