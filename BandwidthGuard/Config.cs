/*
 * Holds the program's settings: fixed values and computed paths as static members, and persisted
 * values as instance properties that call the inherited ReadX and WriteX methods with a key string
 * and a fallback. The path getters create what they point to on demand: StatementsDir makes its
 * folder, and DbPath and PeriodDbPath copy an embedded database resource to disk when the file is
 * missing. CurrentDbPath picks between the two database files using the persisted OnlyPeriod flag.
 * The amount properties combine a stored integer with a stored FlowUnit, either as display text or
 * as a byte count through GetAmountValue.
 */
using System;
using JcControl;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BandwidthGuard
{
    /// <summary>
    /// Each persisted property carries two attributes that hide it from the property grid and from
    /// designer code serialization. Its getter and setter must use the same key string, or a
    /// written value will not be read back.
    /// </summary>
    public class Config : JcConfig
    {
        public static string StatementsDir
        {
            get
            {
                // The path is under the user's Personal (Documents) folder. The existence check
                // runs on every read, so the folder is recreated if it is deleted while the
                // program runs.
                string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NetGuard"), "Statements");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return dir;
            }
        }

        public static string CsvDir
        {
            get
            {
                // Unlike StatementsDir, this getter only builds the path under the all-users
                // application data folder and creates nothing.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Welvarel"), "NetGuard");
            }
        }

        public static string DbPath
        {
            get
            {
                string dbPath = Path.Combine(CsvDir, "NetTraffic.db");
                // The copy runs only when the file is absent, so an existing database is never
                // replaced by the embedded one. SaveStreamToFile rewinds the resource stream and
                // writes all of it.
                if (!File.Exists(dbPath))
                {
                    Utility.SaveStreamToFile(Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.NetTraffic.db"), dbPath);
                }
                return dbPath;
            }
        }

        public static string PeriodDbPath
        {
            get
            {
                string dbPath = Path.Combine(CsvDir, "PeriodNetTraffic.db");
                if (!File.Exists(dbPath))
                {
                    // This uses the same embedded resource as DbPath, so both files start as
                    // identical copies but are separate files on disk.
                    Utility.SaveStreamToFile(Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.NetTraffic.db"), dbPath);
                }
                return dbPath;
            }
        }

        /// <summary>
        /// This and the following static values are fixed in code, not persisted, so changing them
        /// needs a rebuild and no stored setting affects them.
        /// </summary>
        public static int HoverTime
        {
            get
            {
                return 1000;
            }
        }

        public static int DetailCount
        {
            get
            {
                return 8;
            }
        }

        public static int DetailPadding
        {
            get
            {
                return 3;
            }
        }

        public static double MinSpeed
        {
            get
            {
                return 1024;
            }
        }

        public static double MaxSpeed
        {
            get
            {
                // Evaluates to 102400, which is one hundred times MinSpeed.
                return 1024 * 100;
            }
        }

        public static double MinFlicker
        {
            get
            {
                return 1;
            }
        }

        public static double MaxFlicker
        {
            get
            {
                return 10;
            }
        }

        public static int PeriodUpdateInterval
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// Whether is display in the chart
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisplaySystemInChart
        {
            get
            {
                return ReadBool("DisplaySystemInChart", false);
            }
            set
            {
                WriteBool("DisplaySystemInChart", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FloatX
        {
            get
            {
                // -1 is the fallback passed for FloatX, and FloatY below uses the same fallback.
                return ReadInt("FloatX", -1);
            }
            set
            {
                WriteInt("FloatX", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FloatY
        {
            get
            {
                return ReadInt("FloatY", -1);
            }
            set
            {
                WriteInt("FloatY", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedTab
        {
            get
            {
                // Null is the fallback, so callers get null until a tab name has been written.
                return ReadString("SelectedTab", null);
            }
            set
            {
                WriteString("SelectedTab", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NetMonitorSortColumn
        {
            get
            {
                return ReadInt("NetMonitorSortColumn", 0);
            }
            set
            {
                WriteInt("NetMonitorSortColumn", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortOrder NetMonitorSortOrder
        {
            get
            {
                return ReadEnum("NetMonitorSortOrder", SortOrder.Ascending);
            }
            set
            {
                WriteEnum("NetMonitorSortOrder", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ConnectionsSortColumn
        {
            get
            {
                return ReadInt("ConnectionsSortColumn", 0);
            }
            set
            {
                WriteInt("ConnectionsSortColumn", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortOrder ConnectionsSortOrder
        {
            get
            {
                return ReadEnum("ConnectionsSortOrder", SortOrder.Ascending);
            }
            set
            {
                WriteEnum("ConnectionsSortOrder", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ChartType
        {
            get
            {
                return ReadString("ChartType", null);
            }
            set
            {
                WriteString("ChartType", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NetMonitorType
        {
            get
            {
                return ReadString("NetMonitorType", null);
            }
            set
            {
                WriteString("NetMonitorType", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsAlarm
        {
            get
            {
                return ReadBool("IsAlarm", false);
            }
            set
            {
                WriteBool("IsAlarm", value);
            }
        }

        /// <summary>
        /// Amount
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FlowAmount
        {
            get
            {
                // The defaults pair 60 with FlowUnit.GB, so with nothing saved FlowAmountValue is
                // 60 × 1024³ = 64,424,509,440.
                return ReadInt("FlowAmount", 60);
            }
            set
            {
                WriteInt("FlowAmount", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowUnit FlowAmountUnit
        {
            get
            {
                return ReadEnum("FlowAmountUnit", FlowUnit.GB);
            }
            set
            {
                WriteEnum("FlowAmountUnit", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AlarmAmount
        {
            get
            {
                // The alarm defaults are 50 in GB, below the 60 GB default of FlowAmount.
                return ReadInt("AlarmAmount", 50);
            }
            set
            {
                WriteInt("AlarmAmount", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowUnit AlarmAmountUnit
        {
            get
            {
                return ReadEnum("AlarmAmountUnit", FlowUnit.GB);
            }
            set
            {
                WriteEnum("AlarmAmountUnit", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AlarmSpanInMinutes
        {
            get
            {
                return ReadInt("AlarmSpanInMinutes", 5);
            }
            set
            {
                WriteInt("AlarmSpanInMinutes", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime SkipAlarm
        {
            get
            {
                // DateTime.MinValue is the fallback, which is earlier than any real time value.
                return ReadDateTime("SkipAlarm", DateTime.MinValue);
            }
            set
            {
                WriteDateTime("SkipAlarm", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FlowAmountString
        {
            get
            {
                // Concatenating an enum appends its member name, so the defaults give "60GB", with
                // no space between number and unit.
                return FlowAmount.ToString() + FlowAmountUnit;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AlermAmountString
        {
            get
            {
                // Same form as FlowAmountString, giving "50GB" with the defaults.
                return AlarmAmount.ToString() + AlarmAmountUnit;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double FlowAmountValue
        {
            get
            {
                return GetAmountValue(FlowAmount, FlowAmountUnit);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double AlermAmountValue
        {
            get
            {
                return GetAmountValue(AlarmAmount, AlarmAmountUnit);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FirstRun
        {
            get
            {
                // Falls back to true, so it reads true until something writes false.
                return ReadBool("FirstRun", true);
            }
            set
            {
                WriteBool("FirstRun", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Opacity
        {
            get
            {
                // The fallback is 100, and nothing in this getter or setter limits the range of
                // the stored value.
                return ReadDouble("Opacity", 100);
            }
            set
            {
                WriteDouble("Opacity", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime LastStatementsAlarm
        {
            get
            {
                return ReadDateTime("LastStatementsAlarm", DateTime.MinValue);
            }
            set
            {
                WriteDateTime("LastStatementsAlarm", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NotifyStatement
        {
            get
            {
                return ReadBool("NotifyStatement", true);
            }
            set
            {
                WriteBool("NotifyStatement", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AccountBeginDate
        {
            get
            {
                // The fallback is 1, and the value is not range-checked here.
                return ReadInt("AccountBeginDate", 1);
            }
            set
            {
                WriteInt("AccountBeginDate", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool OnlyPeriod
        {
            get
            {
                return ReadBool("OnlyPeriod", false);
            }
            set
            {
                WriteBool("OnlyPeriod", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BeginHour
        {
            get
            {
                // All four begin and end hour/minute values fall back to 0, so with nothing saved
                // both begin and end are 0:00.
                return ReadInt("BeginHour", 0);
            }
            set
            {
                WriteInt("BeginHour", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BeginMinute
        {
            get
            {
                return ReadInt("BeginMinute", 0);
            }
            set
            {
                WriteInt("BeginMinute", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EndHour
        {
            get
            {
                return ReadInt("EndHour", 0);
            }
            set
            {
                WriteInt("EndHour", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EndMinute
        {
            get
            {
                return ReadInt("EndMinute", 0);
            }
            set
            {
                WriteInt("EndMinute", value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentDbPath
        {
            get
            {
                // Reading this property can create a database file as a side effect, because it
                // goes through PeriodDbPath or DbPath.
                if (OnlyPeriod)
                {
                    return PeriodDbPath;
                }
                else
                {
                    return DbPath;
                }
            }
        }

        /// <summary>
        /// Converts an amount to bytes using binary multiples. MB multiplies by 1024², and every
        /// other unit takes the GB branch and multiplies by 1024³. For example, 50 MB gives
        /// 52,428,800, and 60 GB gives 64,424,509,440.
        /// </summary>
        private double GetAmountValue(int amount, FlowUnit unit)
        {
            // Converting to double before multiplying keeps large products from overflowing int;
            // 60 × 1024³ would not fit in an int.
            double dAmount = amount;
            if (unit == FlowUnit.MB)
            {
                return dAmount * 1024 * 1024;
            }
            else
            {
                return dAmount * 1024 * 1024 * 1024;
            }
        }
    }
}
