/*
 * Shared static helpers: a cache of per-process display details, a lazily built snapshot of
 * running processes, text formatting of byte counts and speeds, week numbering, and copying a
 * stream to a file. Both caches live in static fields for the life of the program and sit behind
 * public properties that let callers replace them. GetProcessInfoEx fills its cache from the path
 * it is given or, when there is none, from a WMI query on the process ID.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using JcControl;
using System.Windows.Forms;

namespace BandwidthGuard
{
    public class Utility
    {
        /// <summary>
        /// Keyed by process ID and path joined with '|'. The same ID seen with and without a path
        /// gets two entries, for example "1234|" and "1234|C:\app.exe".
        /// </summary>
        static Dictionary<string, ProcessInfoEx> _dictProcess = new Dictionary<string, ProcessInfoEx>();
        public static Dictionary<string, ProcessInfoEx> DictProcess
        {
            get
            {
                return Utility._dictProcess;
            }
            set
            {
                Utility._dictProcess = value;
            }
        }

        static Dictionary<int, Process> _dictRunningProcess;

        public static Dictionary<int, Process> DictRunningProcess
        {
            get
            {
                // Built from a fresh process snapshot when the field is null, as it is at first;
                // callers set it to null to force a refresh, otherwise the last snapshot is reused.
                if (_dictRunningProcess == null)
                {
                    Dictionary<int, Process> dict = new Dictionary<int, Process>();
                    foreach (Process p in Process.GetProcesses())
                    {
                        dict.Add(p.Id, p);
                    }
                    _dictRunningProcess = dict;
                }
                return _dictRunningProcess;
            }
            set { _dictRunningProcess = value; }
        }



        public static ProcessInfoEx GetProcessInfoEx(int processId, string path)
        {
            string key = processId.ToString() + "|" + path;
            if (!_dictProcess.ContainsKey(key))
            {
                ProcessInfoEx info = new ProcessInfoEx();
                info.ProcessId = processId;
                if (string.IsNullOrEmpty(path))
                {
                    // A process ID of 0 with no path returns null before anything is cached. Each
                    // such call repeats this check, and callers must handle null.
                    if (processId == 0) return null;
                    try
                    {
                        // WMI supplies the executable path when the caller has none. Any failure
                        // of the query is swallowed, leaving an entry that holds only the
                        // ProcessId.
                        SelectQuery query = new SelectQuery(string.Format("Select * from Win32_Process WHERE ProcessID={0}", processId));
                        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                        using (ManagementObjectCollection coll = searcher.Get())
                        foreach (ManagementObject mo in coll)
                        {
                            info.Path = Convert.ToString(mo["ExecutablePath"]);
                            if (!string.IsNullOrEmpty(info.Path))
                            {
                                try
                                {
                                    info.Name = Path.GetFileName(info.Path);
                                }
                                catch (Exception e)
                                {
                                    JcUtility.Log(string.Format("{0} in Utility.GetProcessInfoEx 1, path: {1}", e.Message, info.Path));
                                    JcUtility.LogException(e);
                                }
                            }

                            // Only the first matching WMI object is used. When ExecutablePath
                            // yields no file name, WMI's Name property is taken instead.
                            if (!string.IsNullOrEmpty(info.Name)) break;
                            info.Name = Convert.ToString(mo["Name"]);
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    info.Path = path;
                    try
                    {
                        info.Name = Path.GetFileName(path);
                    }
                    catch (Exception e)
                    {
                        JcUtility.Log(string.Format("{0} in Utility.GetProcessInfoEx 2, path: {1}", e.Message, path));
                        JcUtility.LogException(e);
                    }
                }

                if (!string.IsNullOrEmpty(info.Path))
                {
                    // The icon and FileDescription are looked up only when a path is known. A
                    // failed version lookup leaves Description unset.
                    info.Icon = JcUtility.GetFileIcon(info.Path);
                    try
                    {
                        FileVersionInfo v = FileVersionInfo.GetVersionInfo(info.Path);
                        info.Description = v.FileDescription;
                    }
                    catch { }
                }
                // The key is checked again before Add, because Dictionary.Add throws on a key that
                // is already present.
                if (!_dictProcess.ContainsKey(key))
                {
                    _dictProcess.Add(key, info);
                }
            }
            else if (!string.IsNullOrEmpty(path) && string.IsNullOrEmpty(_dictProcess[key].Path))
            {
                _dictProcess[key].Path = path;
                try
                {
                    _dictProcess[key].Name = Path.GetFileName(path);
                }
                catch (Exception e)
                {
                    JcUtility.Log(string.Format("{0} in Utility.GetProcessInfoEx 3, path: {1}", e.Message, path));
                    JcUtility.LogException(e);
                }
            }
            // Every path except the process ID 0 return ends here. Later calls hand out the same
            // cached object, so changes made to it are seen by every holder.
            return _dictProcess[key];

        }



        public static string GetShortSpeedString(double speed)
        {
            // The value is divided by 1024. Below 1 K two decimals are kept, below 1000 K one, and
            // from 1000 K on it switches to M. For example, 1536000 gives 1500 K and then
            // "1.46M/S".
            double ret = speed / 1024;
            if (ret < 1) return ret.ToString("0.##") + "K/S";
            if (ret < 1000) return ret.ToString("###.#") + "K/S";
            return (ret / 1024).ToString("##0.##") + "M/S";

        }
        public static string GetSpeedString(double speed)
        {
            // Uses the same thresholds and formats as GetShortSpeedString, with KB/S and MB/S as
            // the units.
            double ret = speed / 1024;
            if (ret < 1) return ret.ToString("0.##") + "KB/S";
            if (ret < 1000) return ret.ToString("###.#") + "KB/S";
            return (ret / 1024).ToString("##0.##") + "MB/S";

        }

        public static string GetTrafficString(double traffic)
        {
            // Steps up at 1 KB, 1000 KB and 1024000 KB. For example, 5242880 gives 5120 KB, which
            // is past 1000, so 5120 / 1024 = 5 and the result is "5MB".
            double ret = traffic / 1024;
            if (ret < 1) return ret.ToString("0.##") + "KB";
            if (ret < 1000) return ret.ToString("##0.#") + "KB";
            if (ret < 1024 * 1000) return (ret / 1024).ToString("##0.##") + "MB";
            return (ret / 1024 / 1024).ToString("##0.##") + "GB";

        }


        /// <summary>
        /// Uses the same thresholds as the single-string overload but returns the number and the
        /// unit separately, for callers that need them apart.
        /// </summary>
        public static void GetTrafficString(double traffic, out string value, out string unit)
        {
            double ret = traffic / 1024;
            if (ret < 1)
            {
                value = ret.ToString("0.##");
                unit = "KB";
                return;
            }
            if (ret < 1000)
            {
                value = ret.ToString("###.#");
                unit = "KB";
                return;
            }
            if (ret < 1000 * 1024)
            {
                value = (ret / 1024).ToString("###.##");
                unit = "MB";
                return;
            }
            value = (ret / 1024 / 1024).ToString("###.##");
            unit = "GB";
        }



        public static int GetWeek(DateTime dt, out DateTime begin)
        {
            DateTime s = new DateTime(dt.Year, 1, 1);
            // begin is the first Sunday on or after the year's first day. DayOfWeek numbers Sunday
            // as 0, so a year starting on a Wednesday (3) adds (7 - 3) % 7 = 4 days, and one
            // starting on a Sunday adds 0.
            begin = s.AddDays((7 - (int)s.DayOfWeek) % 7);
            // Whole days since begin are divided by 7 with truncation, so 15 days after begin
            // gives week 2. Days before begin give a negative span that truncates toward zero, so
            // up to six days earlier still count as week 0.
            return (dt - begin).Days / 7;
        }



        public static bool IsRunning(int processId)
        {
            // Checks the cached snapshot, so a process started or ended after it was taken is not
            // reflected until DictRunningProcess is set to null.
            return DictRunningProcess.ContainsKey(processId);
        }
        public static string GetStatusString(int processId)
        {
            // Decides by the ID alone: 0 gives "Stopped" and every other value "Running", without
            // consulting DictRunningProcess.
            if (processId == 0) return "Stopped";
            return "Running";
        }

        public static string GetTypeString(int type)
        {
            if (type == NetTraffic.ProcessType_System) return "System";
            return "User";
        }

        public static void KillProcess(int processId)
        {
            NetTraffic.KillUserProcess(processId);
        }

        public static void SaveStreamToFile(Stream stream, string path)
        {
            // FileMode.Create replaces any existing file at path.
            using (FileStream output = new FileStream(path, FileMode.Create))
            {
                // The whole stream is read into one buffer sized from Length, after its position
                // is reset to 0. The stream must therefore support Length and seeking, and the
                // loop stops early if Read returns 0.
                byte[] buffer = new byte[stream.Length];
                int offset = 0;
                int size = (int)stream.Length;
                stream.Position = 0;
                while (size > 0)
                {
                    int read = stream.Read(buffer, offset, Math.Min(size, int.MaxValue));
                    if (read <= 0) break;
                    output.Write(buffer, offset, read);
                    offset += read;
                    size -= read;
                }
                output.Close();
            }
        }
    }
}
