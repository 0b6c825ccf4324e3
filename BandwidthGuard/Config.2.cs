/*
 * Holds the program's settings. Static getters supply folder paths and fixed tuning numbers.
 * Instance properties persist each user choice through the JcConfig base class's typed Read and
 * Write methods, using the property's own name as the storage key. Two path getters touch the file
 * system when read: StatementsDir creates its folder, and DbPath copies an embedded database to
 * disk when the file is absent. Derived properties combine a stored amount with its FlowUnit,
 * either as display text or as a byte count.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JcControl;
using System.IO;
using System.Reflection;

namespace BandwidthGuard
{
    public class Config : JcConfig
    {
        /// <summary>
        /// Builds a Statements folder path under a NetGuard folder in the user's Personal
        /// (Documents) folder. The getter runs on every read, so the folder is created again if it
        /// is deleted while the program runs.
        /// </summary>
        public static string StatementsDir
        {
            get
            {
                string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NetGuard"), "Statements");
                // Directory.CreateDirectory also creates any missing parent, so the NetGuard
                // folder need not exist beforehand.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string CsvDir
        {
            get
            {
                // Unlike StatementsDir, this only builds a path under the machine-wide
                // CommonApplicationData folder and never creates it. DbPath places its database
                // file here.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Welvarel"), "NetGuard");
            }
        }
        public static string DbPath
        {
            get
            {
                string path = Path.Combine(CsvDir, "NetTraffic.db");
                // On a read where NetTraffic.db is absent, the copy embedded in the assembly as
                // BandwidthGuard.res.NetTraffic.db is written out through
                // Utility.SaveStreamToFile. Later reads find the file and return the path without
                // copying, so the file on disk is not overwritten.
                if (!File.Exists(path)) Utility.SaveStreamToFile(Assembly.GetExecutingAssembly().GetManifestResourceStream("BandwidthGuard.res.NetTraffic.db"), path);
                return path;
            }
        }



        /// <summary>
        /// HoverTime through MaxFlicker are constants returned by getters, not stored settings.
        /// JcConfig never reads or writes them, and changing one means changing this code.
        /// </summary>
        public static int HoverTime
        {
            get { return 1000; }
        }

        public static int DetailCount
        {
            get { return 8; }
        }

        public static int DetailPadding
        {
            get { return 3; }
        }

        public static double MinSpeed
        {
            get { return 1024; }
        }
        public static double MaxSpeed
        {
            // 1024 * 100 evaluates to 102400, one hundred times MinSpeed.
            get { return 1024 * 100; }
        }

        public static double MinFlicker
        {
            get { return 1; }
        }
        public static double MaxFlicker
        {
            get { return 10; }
        }

        /// <summary>
        /// Browsable(false) and DesignerSerializationVisibility.Hidden keep each stored setting out
        /// of a PropertyGrid and out of designer-generated code, so these values are neither shown
        /// nor serialized there.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        public bool DisplaySystemInChart
        {
            get
            {
                // Each getter passes its key together with a default value. The keys are literal
                // strings that match the property names, so renaming a property keeps its stored
                // value, but changing the string leaves earlier saved values unread.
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
                // Both FloatX and FloatY fall back to -1 when no position has been stored.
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
                // SelectedTab, ChartType and NetMonitorType fall back to null, so callers must
                // handle a missing string.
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
                // Both sort settings default to column 0, in ascending order.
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
                return ReadEnum<SortOrder>("NetMonitorSortOrder", SortOrder.Ascending);
            }
            set
            {
                WriteEnum<SortOrder>("NetMonitorSortOrder", value);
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
                return ReadEnum<SortOrder>("ConnectionsSortOrder", SortOrder.Ascending);
            }
            set
            {
                WriteEnum<SortOrder>("ConnectionsSortOrder", value);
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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FlowAmount
        {
            get
            {
                // FlowAmount holds only the number. Its unit is stored separately in
                // FlowAmountUnit, so the defaults 60 and GB together mean 60 GB.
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
                return ReadEnum<FlowUnit>("FlowAmountUnit", FlowUnit.GB);
            }
            set
            {
                WriteEnum<FlowUnit>("FlowAmountUnit", value);
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AlarmAmount
        {
            get
            {
                // AlarmAmount and AlarmAmountUnit default to 50 GB and pair the same way as
                // FlowAmount and FlowAmountUnit.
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
                return ReadEnum<FlowUnit>("AlarmAmountUnit", FlowUnit.GB);
            }
            set
            {
                WriteEnum<FlowUnit>("AlarmAmountUnit", value);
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
                // DateTime.MinValue is earlier than every other DateTime, so until a value is
                // written any comparison with a real time finds SkipAlarm earlier.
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
                // Joins the number and the enum member name with no space, so the defaults give
                // "60GB". The text follows the FlowUnit member names.
                return FlowAmount.ToString() + FlowAmountUnit.ToString();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AlermAmountString
        {
            get
            {
                // Built like FlowAmountString; the defaults give "50GB".
                return AlarmAmount.ToString() + AlarmAmountUnit.ToString();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double FlowAmountValue
        {
            get
            {
                // Converts the stored amount to bytes through GetAmountValue. With the defaults
                // this is 60 × 1024³ = 64424509440.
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
        /// <summary>
        /// Only MB is tested; every other FlowUnit value, GB included, is scaled by 1024³. The int
        /// is widened to double first, so 60 GB gives 64424509440 without integer overflow.
        /// </summary>
        private double GetAmountValue(int amount, FlowUnit unit)
        {
            double value = amount;
            if (unit == FlowUnit.MB)
            {
                return value * 1024 * 1024;
            }
            else
            {
                return value * 1024 * 1024 * 1024;
            }

        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FirstRun
        {
            get
            {
                // FirstRun reads true until false has been written.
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
                // Opacity is stored as a double, with a fallback of 100.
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
                // Also falls back to DateTime.MinValue, which is earlier than any real time.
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
                // AccountBeginDate is an int, not a DateTime, and falls back to 1.
                return ReadInt("AccountBeginDate", 1);
            }
            set
            {
                WriteInt("AccountBeginDate", value);
            }
        }
    }
}
