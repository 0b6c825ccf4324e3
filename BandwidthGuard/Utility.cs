/*
 * Shared helpers for the monitoring UI: a cached lookup of per-process display details, byte-count
 * formatters for speeds and totals, a week-of-year calculation, process status helpers and a
 * stream-to-file copier. GetProcessInfoEx turns a process id and an optional path into a
 * ProcessInfoEx. It queries WMI when no path is given, reads the icon and version description from
 * the executable, and keeps each result in a static dictionary. Running-process checks read a
 * snapshot of Process.GetProcesses that is built on first use and stays fixed until
 * DictRunningProcess is set to null.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;
using System.Drawing;
using JcControl;
using System.Windows.Forms;
using System.IO;

namespace BandwidthGuard
{
    public class Utility
    {
        /// <summary>
        /// The cache is keyed as "pid|path". This class adds entries but never removes them, so a
        /// later call with the same pid and path gets the earlier entry.
        /// </summary>
        static Dictionary<string, ProcessInfoEx> _dictProcess = new Dictionary<string, ProcessInfoEx>();
        /// <summary>
        /// Starts as null, so the first read builds a snapshot, as does each read after a caller
        /// sets the property to null.
        /// </summary>
        static Dictionary<int, Process> _dictRunningProcess;

        public static Dictionary<int, Process> DictRunningProcess
        {
            get
            {
                // The snapshot is taken once and reused by every later read, including IsRunning.
                if (_dictRunningProcess == null)
                {
                    Dictionary<int, Process> dict = new Dictionary<int,Process>();
                    Process[] psArray = Process.GetProcesses();
                    foreach (var p in psArray)
                    {
                        dict.Add(p.Id, p);
                    }
                    _dictRunningProcess = dict;
                }
                return _dictRunningProcess;
            }
            set
            {
                _dictRunningProcess = value;
            }
        }

        /// <summary>
        /// Returns the cached entry for the key, or builds and caches a new one. A null path and an
        /// empty path both give the key "1234|" for pid 1234, so they share an entry. Pid 0 with no
        /// path returns null and caches nothing.
        /// </summary>
        public static ProcessInfoEx GetProcessInfoEx(int processId, string path)
        {
            string key = processId.ToString() + "|" + path;
            if (_dictProcess.ContainsKey(key) == false)
            {
                ProcessInfoEx info = new ProcessInfoEx();
                info.ProcessId = processId;
                if (string.IsNullOrEmpty(path))
                {
                    if (processId == 0)
                    {
                        return null;
                    }

                    // Any failure in the WMI query is swallowed, so Path and Name may stay empty,
                    // and the partly filled info is still cached below.
                    try
                    {
                        SelectQuery query = new SelectQuery(string.Format("Select * from Win32_Process WHERE ProcessID={0}", processId));
                        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                        using (ManagementObjectCollection coll = searcher.Get())
                        foreach (ManagementObject reader in coll)
                        {
                            // Only the first WMI row is used. Path comes from ExecutablePath and
                            // Name from its file name; the WMI Name field fills Name only when
                            // that gives nothing.
                            info.Path = Convert.ToString(reader["ExecutablePath"]);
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
                            if (!string.IsNullOrEmpty(info.Name))
                            {
                                break;
                            }

                            info.Name = Convert.ToString(reader["Name"]);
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

                // Icon and description are looked up only when a path is known. Each lookup logs
                // its failure and carries on, so one failing step does not stop the other.
                if (string.IsNullOrEmpty(info.Path) == false)
                {
                    try
                    {
                        info.Icon = JcUtility.GetFileIcon(info.Path);
                    }
                    catch (Exception e)
                    {
                        JcUtility.Log(string.Format("{0} in JcUtility.GetFileIcon, path: {1}", e.Message, info.Path));
                        JcUtility.LogException(e);
                    }

                    try
                    {
                        FileVersionInfo fviProcess = FileVersionInfo.GetVersionInfo(info.Path);
                        info.Description = fviProcess.FileDescription;
                    }
                    catch (Exception e)
                    {
                        JcUtility.Log(string.Format("{0} in FileVersionInfo.GetVersionInfo, path: {1}", e.Message, info.Path));
                        JcUtility.LogException(e);
                    }
                }

                // Dictionary.Add throws on a duplicate key, so the insert is guarded by a second
                // check.
                if (_dictProcess.ContainsKey(key) == false)
                {
                    _dictProcess.Add(key, info);
                }
            }
            else
            {
                // A later call that supplies a path fills in a cached entry that was created
                // without one. Only Path and Name are updated here, so Icon and Description keep
                // whatever the first lookup produced.
                if (string.IsNullOrEmpty(path) == false && string.IsNullOrEmpty(_dictProcess[key].Path))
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
            }
            return _dictProcess[key];
        }

        /// <summary>
        /// Works in units of 1024. For example, 512 gives 0.5 and "0.5K/S", and 2048 gives "2K/S".
        /// From 1000 K up it divides again: 1,536,000 gives 1500 K, then 1.4648, shown as
        /// "1.46M/S".
        /// </summary>
        public static string GetShortSpeedString(double speed)
        {
            double dTmp = speed / 1024;
            if (dTmp < 1)
            {
                return dTmp.ToString("0.##") + "K/S";
            }
            else if (dTmp < 1000)
            {
                return dTmp.ToString("###.#") + "K/S";
            }
            else
            {
                return (dTmp / 1024).ToString("##0.##") + "M/S";
            }
        }

        /// <summary>
        /// Uses the same bands as GetShortSpeedString with longer suffixes. The switch to MB
        /// happens at 1000 KB, so 1000 KB/s shows as "0.98MB/S".
        /// </summary>
        public static string GetSpeedString(double speed)
        {
            double dTmp = speed / 1024;
            if (dTmp < 1)
            {
                return dTmp.ToString("0.##") + "KB/S";
            }
            else if (dTmp < 1000)
            {
                return dTmp.ToString("###.#") + "KB/S";
            }
            else
            {
                return (dTmp / 1024).ToString("##0.##") + "MB/S";
            }
        }

        /// <summary>
        /// Uses four bands in units of 1024. For example, 5,242,880 gives 5120 KB, which is at
        /// least 1000, so it shows as "5MB". GB starts at 1,024,000 KB, so 1,048,576,000 bytes
        /// shows as "0.98GB".
        /// </summary>
        public static string GetTrafficString(double traffic)
        {
            double dTmp = traffic / 1024;
            if (dTmp < 1)
            {
                return dTmp.ToString("0.##") + "KB";
            }
            else if (dTmp < 1000)
            {
                return dTmp.ToString("##0.#") + "KB";
            }
            else if (dTmp < 1024 * 1000)
            {
                return (dTmp / 1024).ToString("##0.##") + "MB";
            }
            else
            {
                return (dTmp / 1024 / 1024).ToString("##0.##") + "GB";
            }
        }

        /// <summary>
        /// The same bands as the string version, split into number and unit. The KB band uses
        /// "###.#" here instead of "##0.#", which gives the same text for values of 1 and above.
        /// </summary>
        public static void GetTrafficString(double traffic, out string value, out string unit)
        {
            double dTmp = traffic / 1024;
            if (dTmp < 1)
            {
                value = dTmp.ToString("0.##");
                unit = "KB";
            }
            else if (dTmp < 1000)
            {
                value = dTmp.ToString("###.#");
                unit = "KB";
            }
            else if (dTmp < 1024 * 1000)
            {
                value = (dTmp / 1024).ToString("##0.##");
                unit = "MB";
            }
            else
            {
                value = (dTmp / 1024 / 1024).ToString("##0.##");
                unit = "GB";
            }
        }

        /// <summary>
        /// 一年中的第几周
        /// </summary>
        public static int GetWeek(DateTime dt, out DateTime begin)
        {
            // begin is the year's first Sunday, because DayOfWeek counts Sunday as 0. If 1 January
            // is a Wednesday (3), (7−3)%7 = 4 moves begin to 5 January; if it is a Sunday, begin
            // stays on 1 January. Integer division truncates toward zero, so 1–4 January (−4 to −1
            // days) and 5–11 January all give week 0.
            DateTime dtFirst = new DateTime(dt.Year, 1, 1);
            begin = dtFirst.AddDays((7 - (double)dtFirst.DayOfWeek) % 7);
            return (dt - begin).Days / 7;
        }

        public static bool IsRunning(int processId)
        {
            // Reads the cached snapshot, so the answer reflects the process list at the time the
            // snapshot was built, until DictRunningProcess is set to null.
            return DictRunningProcess.ContainsKey(processId);
        }

        public static string GetStatusString(int processId)
        {
            // Decides from the id alone: 0 gives "Stopped" and any other id gives "Running",
            // without checking the process list.
            if (processId == 0)
            {
                return "Stopped";
            }
            else
            {
                return "Running";
            }
        }

        public static string GetTypeString(int type)
        {
            // Any value other than NetTraffic.ProcessType_System is reported as "User".
            if (type == NetTraffic.ProcessType_System)
            {
                return "System";
            }
            else
            {
                return "User";
            }
        }

        public static void KillProcess(int processId)
        {
            NetTraffic.KillUserProcess(processId);
        }

        public static void SaveStreamToFile(Stream stream, string path)
        {
            // FileMode.Create overwrites an existing file. The stream must support Length and
            // Position, because its whole content is buffered in one array of that length and read
            // from the start.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                //Copy the content
                byte[] buffer = new byte[stream.Length];
                int read = 0;
                int readRemaining = (int)stream.Length;
                stream.Position = 0;
                while (readRemaining > 0)
                {
                    int ret = stream.Read(buffer, read, Math.Min(readRemaining, Int32.MaxValue));
                    // A read of zero ends the loop early, so a stream that delivers less than its
                    // reported Length still finishes.
                    if (ret <= 0) break;
                    fs.Write(buffer, read, ret);
                    read += ret;
                    readRemaining -= ret;
                }

                //Always finish with a Close()
                fs.Close();
            }
        }
    }
}
