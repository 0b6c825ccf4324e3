/*
 * Runs the program's background work from an invisible form. Once a second it asks NetTraffic for
 * a collector round, reads the round's CSV file and passes each record to HandleRecord before
 * raising TrafficData for listeners. Per-process records update the live dictionaries, and each
 * record's last-interval bytes collect in pending rows. FlushPending adds those rows to SQLite day
 * rows every PeriodUpdateInterval seconds, when the day changes, and on closing. After a flush,
 * ReadDb rebuilds the daily and billing-period totals that drive the usage alarm, the statement
 * balloon and the PDF statements. Everything runs on the UI thread through a Windows Forms timer,
 * so the dictionaries are shared without locks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using PdfText = iTextSharp.text;
using JcControl;
using static BandwidthGuard.NetTraffic;

namespace BandwidthGuard
{
    /// <summary>
    /// The hidden form that owns the program: settings, tray icon and menu, the floating widget,
    /// the main window, the collector round each second and the traffic database.
    /// </summary>
    public class FormHide : Form
    {
        #region fields
        private Config _config;
        private CucuShareware2 _shareware;
        private ContextMenuStrip _cms;
        private ToolStripMenuItem _miShowMain;
        private ToolStripMenuItem _miExit;
        private NotifyIcon _notifyIcon;
        private FormFloat _formFloat;
        private FormMain _formMain;
        private Timer _tCollect;

        /// <summary>
        /// These are live per-process records keyed by ProcessUsageInfo.Key. Each round's record
        /// goes into _allPuis and into either the user-mode or the system map. A closed process
        /// moves to _closedPuis and stays in _allPuis with process id 0.
        /// </summary>
        private Dictionary<string, ProcessUsageInfo> _userPuis = new Dictionary<string, ProcessUsageInfo>();
        private Dictionary<string, ProcessUsageInfo> _systemPuis = new Dictionary<string, ProcessUsageInfo>();
        private Dictionary<string, ProcessUsageInfo> _closedPuis = new Dictionary<string, ProcessUsageInfo>();
        private Dictionary<string, ProcessUsageInfo> _allPuis = new Dictionary<string, ProcessUsageInfo>();
        /// <summary>
        /// Only ReadDb assigns these, replacing each dictionary as a whole, so a caller holding an
        /// earlier one keeps a consistent snapshot.
        /// </summary>
        private Dictionary<DateTime, StatInfo> _dictByDate = new Dictionary<DateTime, StatInfo>();
        private Dictionary<DateTime, StatInfo> _dictByMonth = new Dictionary<DateTime, StatInfo>();
        /// <summary>
        /// Keys of the processes in the round being read
        /// </summary>
        private HashSet<string> _roundKeys = new HashSet<string>();

        /// <summary>
        /// Bytes not yet written to the database, and to the time window's database, by row
        /// </summary>
        private Dictionary<string, Pui> _pending = new Dictionary<string, Pui>();
        /// <summary>
        /// Filled only while OnlyPeriod is set and the clock is inside the time window, and flushed
        /// to PeriodDbPath.
        /// </summary>
        private Dictionary<string, Pui> _periodPending = new Dictionary<string, Pui>();
        /// <summary>
        /// This is the day the pending bytes belong to. Once Today differs, the next round's start
        /// record flushes them under this date.
        /// </summary>
        private DateTime _pendingDate = DateTime.Today;
        private DateTime _lastFlush = DateTime.Now;
        /// <summary>
        /// MinValue lets the first alarm that comes due show at once.
        /// </summary>
        private DateTime _lastAlarm = DateTime.MinValue;
        /// <summary>
        /// Start of the period whose statement the balloon tells of
        /// </summary>
        private DateTime _noticeStart;
        #endregion fields

        #region properties
        public Config Config
        {
            get { return _config; }
        }

        public CucuShareware2 Shareware
        {
            get { return _shareware; }
        }

        public ContextMenuStrip Cms
        {
            get { return _cms; }
        }

        public Dictionary<string, ProcessUsageInfo> UserPuis
        {
            get { return _userPuis; }
        }

        public Dictionary<string, ProcessUsageInfo> SystemPuis
        {
            get { return _systemPuis; }
        }

        public Dictionary<string, ProcessUsageInfo> ClosedPuis
        {
            get { return _closedPuis; }
        }

        public Dictionary<string, ProcessUsageInfo> AllPuis
        {
            get { return _allPuis; }
        }

        /// <summary>
        /// Each day's totals, by date
        /// </summary>
        public Dictionary<DateTime, StatInfo> DictByDate
        {
            get { return _dictByDate; }
        }

        /// <summary>
        /// Each billing period's totals, by the period's start
        /// </summary>
        public Dictionary<DateTime, StatInfo> DictByMonth
        {
            get { return _dictByMonth; }
        }

        public string SpeedTestUrl { get; set; }

        /// <summary>
        /// Raised once per parsed record, after HandleRecord has applied it, so listeners see the
        /// updated dictionaries.
        /// </summary>
        public event TrafficDataHandler TrafficData;
        #endregion properties

        #region constructor
        public FormHide()
        {
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            Opacity = 0;
            Size = new Size(1, 1);
            // The folder is created before anything reads or writes there. CreateDirectory does
            // nothing if the folder already exists.
            Directory.CreateDirectory(Config.CsvDir);
            _config = new Config();
            // The language is set before any control text is loaded below.
            JcLang.Current = _config.Language;
            _shareware = new CucuShareware2();

            _miShowMain = new ToolStripMenuItem();
            _miShowMain.Click += delegate { ShowMain(); };
            _miExit = new ToolStripMenuItem();
            _miExit.Click += delegate { Close(); };
            _cms = new ContextMenuStrip();
            _cms.Items.AddRange(new ToolStripItem[] { _miShowMain, new ToolStripSeparator(), _miExit });

            _notifyIcon = new NotifyIcon();
            _notifyIcon.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.tray.ico"));
            _notifyIcon.ContextMenuStrip = _cms;
            _notifyIcon.DoubleClick += delegate { ShowMain(); };
            // A balloon is only ever shown for a statement notice. Clicking it writes the PDF for
            // that period, from _noticeStart to the day before the next period begins.
            _notifyIcon.BalloonTipClicked += delegate { CreatePdfStatements(_noticeStart, GetNextAccountBeginDate(_noticeStart).AddDays(-1)); };
            LoadString();
            _notifyIcon.Visible = true;

            // The totals are loaded before the alarm and notice check at the end, which reads
            // DictByMonth.
            ReadDb();

            _formFloat = new FormFloat(this);
            // -1 means never placed: the bottom right of the working area
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // For example, a 1920 x 1040 working area and a 200 x 40 widget put the widget at
            // (1720, 1000).
            _formFloat.Location = new Point(
                _config.FloatX == -1 ? area.Right - _formFloat.Width : _config.FloatX,
                _config.FloatY == -1 ? area.Bottom - _formFloat.Height : _config.FloatY);
            _formFloat.Opacity = _config.Opacity / 100;
            _formFloat.Show();

            _tCollect = new Timer();
            // One collector round is requested per second.
            _tCollect.Interval = 1000;
            _tCollect.Tick += new EventHandler(tCollect_Tick);
            _tCollect.Start();

            // On the first run the main window opens once, and the flag is cleared so later starts
            // begin in the tray.
            if (_config.FirstRun)
            {
                ShowMain();
                _config.FirstRun = false;
            }
            // An alarm or statement notice already due at start shows at once instead of waiting
            // for the first flush.
            CheckAlarmAndNotice();
        }
        #endregion constructor

        #region life cycle
        /// <summary>
        /// The form only owns the program: it is shown once, invisible, so that it has a window,
        /// and hidden at once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Hide();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The timer stops first so no round runs during closing. FlushPending then writes the
            // bytes collected since the last flush, which would otherwise be lost.
            _tCollect.Stop();
            FlushPending();
            _notifyIcon.Visible = false;
            _formFloat.Close();
            if (_formMain != null && !_formMain.IsDisposed)
            {
                _formMain.Close();
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Closing this form ends the whole program.
            Application.Exit();
        }

        public void ShowMain()
        {
            // The main window is recreated once it has been closed and disposed, and reused
            // otherwise.
            if (_formMain == null || _formMain.IsDisposed)
            {
                _formMain = new FormMain(this);
            }
            _formMain.Show();
            _formMain.Restore();
            _formMain.Activate();
        }

        public void LoadString()
        {
            _miShowMain.Text = JcLang.GetString("FormHide.miShowMain.Text");
            _miExit.Text = JcLang.GetString("FormHide.miExit.Text");
            _notifyIcon.Text = _config.Product;
        }
        #endregion life cycle

        #region collector
        private void tCollect_Tick(object sender, EventArgs e)
        {
            // Requests a round and then reads whatever round file is present; if the file is
            // missing, nothing is read.
            NetTraffic.RequestProcessesInfo();
            ReadTrafficFile(Path.Combine(Config.CsvDir, "NetTraffic.csv"));
            // Writing and reloading happen at most once per PeriodUpdateInterval seconds. The
            // alarm and notice checks then use the fresh totals.
            if ((DateTime.Now - _lastFlush).TotalSeconds >= Config.PeriodUpdateInterval)
            {
                FlushPending();
                ReadDb();
                CheckAlarmAndNotice();
            }
        }

        /// <summary>
        /// Reads one collector round, a record a line, removes the file and handles each record
        /// in order, raising TrafficData after each.
        /// </summary>
        private void ReadTrafficFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            // The file is read whole and then removed, so each round is handled once. HandleRecord
            // expects a round's start record before its items and its end record after them.
            string[] lines = File.ReadAllLines(path);
            NetTraffic.RemoveOldDataFile(path);
            foreach (string line in lines)
            {
                // Splitting into at most 11 parts keeps a process name that contains commas whole
                // in the last part. For example, a line ending in ",my,app.exe" keeps
                // "my,app.exe". Lines with fewer fields are skipped.
                string[] parts = line.Split(new char[] { ',' }, 11);
                if (parts.Length < 11)
                {
                    continue;
                }
                ProcessUsageInfo pui = new ProcessUsageInfo();
                // The invariant culture keeps '.' as the decimal point in the speeds, whatever the
                // user's locale.
                pui.iType = int.Parse(parts[0], CultureInfo.InvariantCulture);
                pui.iProcessID = int.Parse(parts[1], CultureInfo.InvariantCulture);
                pui.iProcessType = int.Parse(parts[2], CultureInfo.InvariantCulture);
                pui.iProcessImageBits = int.Parse(parts[3], CultureInfo.InvariantCulture);
                pui.iRecvLen64 = ulong.Parse(parts[4], CultureInfo.InvariantCulture);
                pui.iSendLen64 = ulong.Parse(parts[5], CultureInfo.InvariantCulture);
                pui.iLastRecvLen64 = ulong.Parse(parts[6], CultureInfo.InvariantCulture);
                pui.iLastSendLen64 = ulong.Parse(parts[7], CultureInfo.InvariantCulture);
                pui.fRecvSpeed = double.Parse(parts[8], CultureInfo.InvariantCulture);
                pui.fSendSpeed = double.Parse(parts[9], CultureInfo.InvariantCulture);
                pui.strProcessName = parts[10];
                HandleRecord(pui);
                if (TrafficData != null)
                {
                    TrafficData(this, new TrafficDataEventArgs(pui));
                }
            }
        }

        private void HandleRecord(ProcessUsageInfo pui)
        {
            switch (pui.iType)
            {
                case PROCESSUSAGEINFOTYPE_START:
                    // A fresh set is made each round, and EndRound compares against it to find
                    // processes that did not report.
                    _roundKeys = new HashSet<string>();
                    // Checked at each round's start. On the first round after midnight, the
                    // earlier day's bytes are flushed under _pendingDate and the totals are
                    // reloaded so the new day shows.
                    if (_pendingDate != DateTime.Today)
                    {
                        // the day ended: its bytes go to its own rows
                        FlushPending();
                        ReadDb();
                    }
                    break;
                case PROCESSUSAGEINFOTYPE_SINGLEITEM:
                    // A record with the same key replaces the earlier one, so the maps hold the
                    // latest totals and speeds.
                    _roundKeys.Add(pui.Key);
                    _allPuis[pui.Key] = pui;
                    if (pui.iProcessType == (int)ProcessUsageInfoProcessType.UserMode)
                    {
                        _userPuis[pui.Key] = pui;
                    }
                    else
                    {
                        _systemPuis[pui.Key] = pui;
                    }
                    // Per-process bytes go under ItemType.All, keyed by process type and name. The
                    // summary record below goes under ItemType.Total with type 0 and an empty
                    // name.
                    AddPending(ItemType.All, pui.iProcessType, pui);
                    break;
                case PROCESSUSAGEINFOTYPE_SUMMARY:
                    AddPending(ItemType.Total, 0, pui);
                    break;
                case PROCESSUSAGEINFOTYPE_END:
                    EndRound();
                    break;
            }
        }

        /// <summary>
        /// A known process missing from the round moves to ClosedPuis (under its key with process
        /// id 0) once it no longer runs; one that still runs keeps its totals with no speed.
        /// </summary>
        private void EndRound()
        {
            Utility.DictRunningProcess = null;
            // Loops over a copy of the keys because entries are removed and added inside the loop.
            foreach (string key in new List<string>(_allPuis.Keys))
            {
                ProcessUsageInfo pui = _allPuis[key];
                // Skips processes that reported this round and entries that are already closed (id
                // 0).
                if (_roundKeys.Contains(key) || pui.iProcessID == 0)
                {
                    continue;
                }
                // No record this round means no traffic now, so both speeds drop to 0.
                pui.fRecvSpeed = 0;
                pui.fSendSpeed = 0;
                Dictionary<string, ProcessUsageInfo> typePuis = pui.iProcessType == (int)ProcessUsageInfoProcessType.UserMode ? _userPuis : _systemPuis;
                if (Utility.IsRunning(pui.iProcessID))
                {
                    // The zeroed speeds are written back to both maps for a process that still
                    // runs.
                    _allPuis[key] = pui;
                    typePuis[key] = pui;
                    continue;
                }
                _allPuis.Remove(key);
                typePuis.Remove(key);
                // pui.Key is read only after the id is zeroed, which is what lets an earlier run's
                // entry be found and the new entry be stored under the same key.
                pui.iProcessID = 0;
                ProcessUsageInfo closed;
                if (_closedPuis.TryGetValue(pui.Key, out closed))
                {
                    // an earlier run of the same program: the totals add up
                    pui.iRecvLen64 += closed.iRecvLen64;
                    pui.iSendLen64 += closed.iSendLen64;
                }
                _closedPuis[pui.Key] = pui;
                _allPuis[pui.Key] = pui;
            }
        }
        #endregion collector

        #region database
        /// <summary>
        /// Adds the bytes of the last interval to the row's pending bytes, and to the time
        /// window's while only a time window counts and now is inside it.
        /// </summary>
        private void AddPending(ItemType type, int processType, ProcessUsageInfo pui)
        {
            // Total rows carry an empty name so that every summary record of a day adds into one
            // row.
            string name = type == ItemType.Total ? string.Empty : pui.strProcessName;
            AddPending(_pending, type, processType, name, pui);
            // The clock at the time of handling decides whether the bytes fall inside the window.
            if (_config.OnlyPeriod && IsInPeriod(DateTime.Now.TimeOfDay))
            {
                AddPending(_periodPending, type, processType, name, pui);
            }
        }

        private static void AddPending(Dictionary<string, Pui> pending, ItemType type, int processType, string name, ProcessUsageInfo pui)
        {
            // The key joins type, process type and name with '|'. The same program seen under two
            // process types gives two rows.
            string key = (int)type + "|" + processType + "|" + name;
            Pui row;
            if (!pending.TryGetValue(key, out row))
            {
                row = new Pui();
                row.Type = (int)type;
                row.ProcessType = processType;
                row.ProcessName = name;
                pending.Add(key, row);
            }
            // Adds the last interval's bytes, not the running totals, so summing intervals gives
            // the day's traffic. For example, intervals of 100 and 250 bytes make 350.
            row.RecvLen64 += pui.iLastRecvLen64;
            row.SendLen64 += pui.iLastSendLen64;
        }

        /// <summary>
        /// Whether a time of day is inside BeginHour:BeginMinute .. EndHour:EndMinute, the end
        /// excluded; a window that ends before it begins runs over midnight, and equal ends mean
        /// the whole day.
        /// </summary>
        private bool IsInPeriod(TimeSpan time)
        {
            TimeSpan begin = new TimeSpan(_config.BeginHour, _config.BeginMinute, 0);
            TimeSpan end = new TimeSpan(_config.EndHour, _config.EndMinute, 0);
            if (begin == end)
            {
                return true;
            }
            if (begin < end)
            {
                return time >= begin && time < end;
            }
            // A window from 22:00 to 06:00 holds 23:30 and 05:59, but not 06:00 or 12:00.
            return time >= begin || time < end;
        }

        /// <summary>
        /// Adds the pending bytes to their day's rows in the databases, in one transaction each.
        /// </summary>
        private void FlushPending()
        {
            // Only non-empty maps touch a database.
            if (_pending.Count > 0)
            {
                SaveRows(Config.DbPath, _pendingDate, new List<Pui>(_pending.Values));
            }
            if (_periodPending.Count > 0)
            {
                SaveRows(Config.PeriodDbPath, _pendingDate, new List<Pui>(_periodPending.Values));
            }
            // Fresh maps and today's date start collecting the next pending bytes, and _lastFlush
            // restarts the interval wait.
            _pending = new Dictionary<string, Pui>();
            _periodPending = new Dictionary<string, Pui>();
            _pendingDate = DateTime.Today;
            _lastFlush = DateTime.Now;
        }

        private static void SaveRows(string dbPath, DateTime date, List<Pui> rows)
        {
            // Each call uses one connection and one transaction, so all rows of a flush commit
            // together. An exception before Commit leaves the transaction uncommitted, and
            // disposing it rolls it back.
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", dbPath)))
            {
                conn.Open();
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    foreach (Pui row in rows)
                    {
                        // The update adds to an existing row for the day. Only when it touched no
                        // row is a new row inserted with the same parameters.
                        using (SQLiteCommand command = new SQLiteCommand("update ProcessUsageInfo set iRecvLen64 = iRecvLen64 + @iRecvLen64, iSendLen64 = iSendLen64 + @iSendLen64 where Date = @Date and iType = @iType and iProcessType = @iProcessType and strProcessName = @strProcessName", conn, transaction))
                        {
                            // date.Date drops the time, so every flush of a day matches the same
                            // rows.
                            command.Parameters.Add("@Date", DbType.DateTime).Value = date.Date;
                            command.Parameters.Add("@iType", DbType.Int32).Value = row.Type;
                            command.Parameters.Add("@iProcessType", DbType.Int32).Value = row.ProcessType;
                            command.Parameters.Add("@strProcessName", DbType.String).Value = row.ProcessName;
                            command.Parameters.Add("@iRecvLen64", DbType.Int64).Value = (long)row.RecvLen64;
                            command.Parameters.Add("@iSendLen64", DbType.Int64).Value = (long)row.SendLen64;
                            if (command.ExecuteNonQuery() == 0)
                            {
                                // no row for the day yet
                                command.CommandText = "insert into ProcessUsageInfo (Date, iType, iProcessType, strProcessName, iRecvLen64, iSendLen64) values (@Date, @iType, @iProcessType, @strProcessName, @iRecvLen64, @iSendLen64)";
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Reads the days' totals of the current database into DictByDate, and their sums per
        /// billing period into DictByMonth.
        /// </summary>
        public void ReadDb()
        {
            // The data is built into new dictionaries and swapped in at the end, so the published
            // ones are never half filled.
            Dictionary<DateTime, StatInfo> byDate = new Dictionary<DateTime, StatInfo>();
            Dictionary<DateTime, StatInfo> byMonth = new Dictionary<DateTime, StatInfo>();
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _config.CurrentDbPath)))
            {
                conn.Open();
                // Sums only the Total rows, one result row per day.
                using (SQLiteCommand command = new SQLiteCommand("select Date, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where iType = @iType group by Date", conn))
                {
                    command.Parameters.Add("@iType", DbType.Int32).Value = (int)ItemType.Total;
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DateTime date = Convert.ToDateTime(reader["Date"]).Date;
                            ulong recv = Convert.ToUInt64(reader["Recv"]);
                            ulong send = Convert.ToUInt64(reader["Send"]);
                            AddStat(byDate, date, date.ToString("yyyy-MM-dd"), recv, send);
                            int year, month;
                            // Each day also adds into the billing period that holds it, keyed by
                            // the period's start. With AccountBeginDate 15, day 3 of a month adds
                            // into the period that began on day 15 of the month before and ends on
                            // day 14 of this one.
                            DateTime start = GetAccountBeginDate(date, out year, out month);
                            AddStat(byMonth, start, string.Format("{0:yyyy-MM-dd} - {1:yyyy-MM-dd}", start, GetNextAccountBeginDate(start).AddDays(-1)), recv, send);
                        }
                    }
                }
            }
            _dictByDate = byDate;
            _dictByMonth = byMonth;
        }

        private static void AddStat(Dictionary<DateTime, StatInfo> dict, DateTime key, string text, ulong recv, ulong send)
        {
            // The first call for a key makes a StatInfo with the given label and a zero Total, and
            // later calls for that key add to its Total. The label is therefore always the first
            // call's.
            StatInfo si;
            if (!dict.TryGetValue(key, out si))
            {
                si = new StatInfo();
                si.Date = text;
                ProcessUsageInfo total = new ProcessUsageInfo();
                total.iType = (int)ItemType.Total;
                si.Total = total;
                dict.Add(key, si);
            }
            ProcessUsageInfo sum = si.Total;
            sum.iRecvLen64 += recv;
            sum.iSendLen64 += send;
            si.Total = sum;
        }

        /// <summary>
        /// Empties the database of the "only count a time window" traffic.
        /// </summary>
        public void ClearPeriodDb()
        {
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", Config.PeriodDbPath)))
            {
                conn.Open();
                // Deletes every row and leaves the table itself in place.
                using (SQLiteCommand command = new SQLiteCommand("delete from ProcessUsageInfo", conn))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
        #endregion database

        #region billing period
        /// <summary>
        /// The start of the billing period in that month: day AccountBeginDate, or the month's
        /// last day when it is shorter (31 gives Feb 28 or 29).
        /// </summary>
        public DateTime GetAccountBeginDate(int year, int month)
        {
            return new DateTime(year, month, Math.Min(_config.AccountBeginDate, DateTime.DaysInMonth(year, month)));
        }

        /// <summary>
        /// The start of the billing period that holds date; year and month are that start's.
        /// </summary>
        public DateTime GetAccountBeginDate(DateTime date, out int year, out int month)
        {
            DateTime start = GetAccountBeginDate(date.Year, date.Month);
            // A date before this month's start belongs to the period that began last month. With
            // AccountBeginDate 15, day 10 gives day 15 of the month before.
            if (date.Date < start)
            {
                // Starting from day 1 keeps AddMonths(-1) from clamping the day. The clamp is then
                // applied once, by the overload above.
                DateTime previous = new DateTime(date.Year, date.Month, 1).AddMonths(-1);
                start = GetAccountBeginDate(previous.Year, previous.Month);
            }
            year = start.Year;
            month = start.Month;
            return start;
        }

        public DateTime GetNextAccountBeginDate(DateTime start)
        {
            // Day 1 is used again here so the month step never clamps, and then the start day is
            // clamped for the next month.
            DateTime next = new DateTime(start.Year, start.Month, 1).AddMonths(1);
            return GetAccountBeginDate(next.Year, next.Month);
        }

        public int GetAccountDays(DateTime start)
        {
            // A period that begins on day 31 of January ends at February's clamped start on day
            // 28, so it lasts 28 days.
            return (GetNextAccountBeginDate(start) - start).Days;
        }
        #endregion billing period

        #region alarm and notice
        private void CheckAlarmAndNotice()
        {
            DateTime now = DateTime.Now;
            // The alarm consists of showing the main window, refreshing it and switching to the
            // usage tab.
            if (IsAlarmDue(now))
            {
                // The time is recorded so the next alarm waits AlarmSpanInMinutes.
                _lastAlarm = now;
                ShowMain();
                _formMain.RefreshAfterSettings();
                _formMain.tc.SelectedTab = _formMain.tpNetUsage;
            }
            DateTime start = GetStatementToNotify();
            if (start != DateTime.MinValue)
            {
                _noticeStart = start;
                // Stored so that GetStatementToNotify notices the same period only once, because
                // the period's end must come after this time.
                _config.LastStatementsAlarm = now;
                _notifyIcon.ShowBalloonTip(10000, JcLang.GetString("FormHide.StatementNoticeTitle"),
                    string.Format(JcLang.GetString("FormHide.StatementNoticeText"), start, GetNextAccountBeginDate(start).AddDays(-1)), ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// The alarm is on, this period's use reached the alarm amount, it was not silenced for
        /// this period, and the last alarm is AlarmSpanInMinutes ago.
        /// </summary>
        private bool IsAlarmDue(DateTime now)
        {
            int year, month;
            DateTime start = GetAccountBeginDate(now, out year, out month);
            StatInfo period;
            // A missing period counts as 0 bytes. Received plus sent bytes are compared with
            // AlermAmountValue, so 3 GB received and 1 GB sent reach an amount of 4 GB.
            double used = _dictByMonth.TryGetValue(start, out period) ? (double)period.Total.iRecvLen64 + period.Total.iSendLen64 : 0;
            // A SkipAlarm before this period's start only silences earlier periods, so a new
            // period can alarm again.
            return _config.IsAlarm && used >= _config.AlermAmountValue && _config.SkipAlarm < start
                && (now - _lastAlarm).TotalMinutes >= _config.AlarmSpanInMinutes;
        }

        /// <summary>
        /// The start of the last ended period when notices are on, it ended after the last
        /// notice and it holds traffic; else DateTime.MinValue.
        /// </summary>
        private DateTime GetStatementToNotify()
        {
            int year, month;
            // end is the current period's start, which is also the day after the previous period
            // ended. The day before it lies in that previous period, whose start is taken.
            DateTime end = GetAccountBeginDate(DateTime.Today, out year, out month);
            DateTime start = GetAccountBeginDate(end.AddDays(-1), out year, out month);
            // A notice given after the current period began blocks another notice until the next
            // period starts. A period with no traffic has no DictByMonth entry and gets no notice.
            if (_config.NotifyStatement && end > _config.LastStatementsAlarm && _dictByMonth.ContainsKey(start))
            {
                return start;
            }
            return DateTime.MinValue;
        }
        #endregion alarm and notice

        #region statements
        /// <summary>
        /// Year -> month -> totals of each billing period that has ended.
        /// </summary>
        public Dictionary<int, Dictionary<int, object>> GetStatementsRange()
        {
            Dictionary<int, Dictionary<int, object>> range = new Dictionary<int, Dictionary<int, object>>();
            List<DateTime> starts = new List<DateTime>(_dictByMonth.Keys);
            starts.Sort();
            foreach (DateTime start in starts)
            {
                // Periods still running are skipped: the next start must be today or earlier.
                if (GetNextAccountBeginDate(start) > DateTime.Today)
                {
                    continue;
                }
                if (!range.ContainsKey(start.Year))
                {
                    range.Add(start.Year, new Dictionary<int, object>());
                }
                // Entries are keyed by the year and month of the period's start, so a period that
                // starts late in a month is listed under that month.
                range[start.Year][start.Month] = _dictByMonth[start];
            }
            return range;
        }

        /// <summary>
        /// Writes the statement of begin to end (both days included) as a PDF into the statements
        /// folder and opens it; returns the file's path.
        /// </summary>
        public string CreatePdfStatements(DateTime begin, DateTime end)
        {
            StatementsInfo info = GetStatementsInfo(begin.Date, end.Date);
            // The file name comes from the range, so asking for the same range again replaces the
            // earlier file (FileMode.Create).
            string path = Path.Combine(Config.StatementsDir, string.Format("Statements_{0:yyyyMMdd}_{1:yyyyMMdd}.pdf", info.Begin, info.End));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                PdfText.Document document = new PdfText.Document(PdfText.PageSize.A4);
                // The writer ties the document to the stream. Closing the document writes out the
                // PDF before the stream is disposed.
                PdfWriter.GetInstance(document, stream);
                document.Open();
                PdfText.Font title = PdfText.FontFactory.GetFont(PdfText.FontFactory.HELVETICA_BOLD, 16);
                PdfText.Font bold = PdfText.FontFactory.GetFont(PdfText.FontFactory.HELVETICA_BOLD, 11);
                PdfText.Font normal = PdfText.FontFactory.GetFont(PdfText.FontFactory.HELVETICA, 10);
                document.Add(new PdfText.Paragraph(string.Format(JcLang.GetString("FormHide.StatementTitle"), _config.Product), title));
                document.Add(new PdfText.Paragraph(string.Format(JcLang.GetString("FormHide.StatementPeriod"), info.Begin, info.End), normal));
                document.Add(new PdfText.Paragraph(string.Format(JcLang.GetString("FormHide.StatementTotal"), Utility.GetTrafficString(info.Total.Usage64),
                    Utility.GetTrafficString(info.Total.RecvLen64), Utility.GetTrafficString(info.Total.SendLen64)), normal));
                AddPdfTable(document, JcLang.GetString("FormHide.StatementMostDownload"), info.MostDownload, bold, normal);
                AddPdfTable(document, JcLang.GetString("FormHide.StatementMostUpload"), info.MostUpload, bold, normal);
                AddPdfTable(document, JcLang.GetString("FormHide.StatementDetails"), info.Details, bold, normal);
                document.Close();
            }
            // The PDF is already written, so a failure to open it is only logged and the path is
            // still returned.
            try
            {
                JcUtility.Open(path);
            }
            catch (Exception e)
            {
                JcUtility.Log(string.Format("{0} when opening {1}", e.Message, path));
            }
            return path;
        }

        private static void AddPdfTable(PdfText.Document document, string caption, List<Pui> puis, PdfText.Font bold, PdfText.Font normal)
        {
            PdfText.Paragraph paragraph = new PdfText.Paragraph(caption, bold);
            paragraph.SpacingBefore = 12;
            paragraph.SpacingAfter = 6;
            document.Add(paragraph);
            // The five relative widths match the five header cells. Cells fill the table row by
            // row, five per process.
            PdfPTable table = new PdfPTable(new float[] { 5, 1.2f, 1.5f, 1.5f, 1.5f });
            table.WidthPercentage = 100;
            foreach (string header in new string[] { "FormHide.StatementProcess", "FormHide.StatementType", "FormHide.StatementDownload", "FormHide.StatementUpload", "FormHide.StatementUsage" })
            {
                table.AddCell(new PdfText.Phrase(JcLang.GetString(header), bold));
            }
            foreach (Pui pui in puis)
            {
                table.AddCell(new PdfText.Phrase(pui.ProcessName, normal));
                table.AddCell(new PdfText.Phrase(Utility.GetTypeString(pui.ProcessType), normal));
                table.AddCell(new PdfText.Phrase(Utility.GetTrafficString(pui.RecvLen64), normal));
                table.AddCell(new PdfText.Phrase(Utility.GetTrafficString(pui.SendLen64), normal));
                table.AddCell(new PdfText.Phrase(Utility.GetTrafficString(pui.Usage64), normal));
            }
            document.Add(table);
        }

        /// <summary>
        /// Totals and per-process sums of begin to end from the current database.
        /// </summary>
        private StatementsInfo GetStatementsInfo(DateTime begin, DateTime end)
        {
            StatementsInfo info = new StatementsInfo();
            info.Begin = begin;
            info.End = end;
            info.Total = new Pui();
            info.Total.Type = (int)ItemType.Total;
            info.Details = new List<Pui>();
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("data source=\"{0}\"", _config.CurrentDbPath)))
            {
                conn.Open();
                // Both ends are included. Dates match whole days because SaveRows stores them
                // without a time.
                using (SQLiteCommand command = new SQLiteCommand("select iType, iProcessType, strProcessName, sum(iRecvLen64) as Recv, sum(iSendLen64) as Send from ProcessUsageInfo where Date >= @Begin and Date <= @End group by iType, iProcessType, strProcessName", conn))
                {
                    command.Parameters.Add("@Begin", DbType.DateTime).Value = begin;
                    command.Parameters.Add("@End", DbType.DateTime).Value = end;
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The single Total group (process type 0, empty name) is written into
                            // info.Total itself and kept out of Details. Every other group becomes
                            // a new row.
                            Pui pui = Convert.ToInt32(reader["iType"]) == (int)ItemType.Total ? info.Total : new Pui();
                            pui.Type = Convert.ToInt32(reader["iType"]);
                            pui.ProcessType = Convert.ToInt32(reader["iProcessType"]);
                            pui.ProcessName = Convert.ToString(reader["strProcessName"]);
                            pui.RecvLen64 = Convert.ToUInt64(reader["Recv"]);
                            pui.SendLen64 = Convert.ToUInt64(reader["Send"]);
                            pui.Usage64 = pui.RecvLen64 + pui.SendLen64;
                            if (pui != info.Total)
                            {
                                info.Details.Add(pui);
                            }
                        }
                    }
                }
            }
            // Details is sorted by total use, descending. The top-three lists sort copies, so
            // Details keeps this order.
            info.Details.Sort((a, b) => b.Usage64.CompareTo(a.Usage64));
            info.MostDownload = new List<Pui>(info.Details);
            info.MostDownload.Sort((a, b) => b.RecvLen64.CompareTo(a.RecvLen64));
            // Keeps at most three rows; a list with fewer keeps them all.
            info.MostDownload = info.MostDownload.GetRange(0, Math.Min(3, info.MostDownload.Count));
            info.MostUpload = new List<Pui>(info.Details);
            info.MostUpload.Sort((a, b) => b.SendLen64.CompareTo(a.SendLen64));
            info.MostUpload = info.MostUpload.GetRange(0, Math.Min(3, info.MostUpload.Count));
            return info;
        }
        #endregion statements
    }
}
