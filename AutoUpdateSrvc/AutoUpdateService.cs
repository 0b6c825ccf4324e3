/*
 * Runs a Windows service that polls on a timer for software updates. Depending on a status string
 * kept by UpdateHelper.dll, it launches an update manager or the freshly installed app for the
 * logged-on user. OnStart reads the check interval and starts the timer. Each tick claims the busy
 * flag, gets the user's SID, derives the product's registry location from it, hands that path to
 * the native helper, runs the startup task once, then branches on the status. The interval
 * switches between a fast and a normal period as work is pending or done, and OnStop disposes the
 * timer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;


using System.Reflection;
using System.ServiceProcess;
using System.Timers;

namespace AutoUpdateSrvc
{
    public class AutoUpdateService : ServiceBase
    {
        /// <summary>
        /// Created in OnStart and disposed in OnStop; timer1_Elapsed and StartupOneTimeTask change
        /// its Interval, which is in milliseconds while the interval fields below are in seconds.
        /// </summary>
        System.Timers.Timer m_timer;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Root key and subkey of the product's registry location, refilled by
        /// GetUserLevelRegistryPath in every round that finds a logged-on user and then passed to
        /// the native helper.
        /// </summary>
        string m_strUserLevelRegistryMainKey = string.Empty;
        string m_strUserLevelRegistrySubKey = string.Empty;
        /// <summary>
        /// Both flags are overwritten on each call of GetUserLevelRegistryPath, so these initial
        /// values hold only until the first round with a logged-on user.
        /// </summary>
        bool m_bIsAdmin = true;         // 是否Administrator用户
        bool m_bIs64BitWindows = true;  // 是否为64位windows系统
        /// <summary>
        /// Multiplied by 1000 when assigned to m_timer.Interval: 10 s becomes 10000 ms.
        /// </summary>
        int m_iFastTimerInterval = 10;      // 每次Check更新的定时器间隔, unit second(Fast)
        /// <summary>
        /// Default only; OnStart replaces it when the registry returns an interval. 1800 s gives
        /// 1800000 ms, a check every 30 minutes.
        /// </summary>
        int m_iNormalTimerInterval = 1800;  // 每次Check更新的定时器间隔, unit second (Normal)

        public AutoUpdateService()
        {
            InitializeComponent();

            Helper.AddLog("Sevice Process: 2!");
            
        }

        /// <summary>
        /// ServiceBase.Run blocks while the service runs, so marker 6 is logged only after the
        /// service has stopped; markers 1 to 6 trace Main, the constructor, the call to Run, the
        /// one-time task, OnStop and the return from Run.
        /// </summary>
        static void Main()
        {

            Helper.AddLog("Sevice Process: 1!");

 
            ServiceBase[] ServicesToRun = new ServiceBase[] { new AutoUpdateService() };
            Helper.AddLog("Sevice Process: 3!");
            ServiceBase.Run(ServicesToRun);

            Helper.AddLog("Sevice Process: 6!");
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "AutoUpdateService";
        }

        /// <summary>
        /// Releases the container created in InitializeComponent only on an explicit Dispose, then
        /// lets ServiceBase release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        // 启动自动更新管理应用程序
        bool LaunchAutoUpdateManager()
        {
            // Returns true only when the install path is known and the launch call returns 0;
            // codes 2, 3 and 4 are named in the log, and any other non-zero code is logged as
            // unknown.
            bool bResult = true;
            Helper.AddLog("Getting Install Path.");
            string strInstallPath = Helper.GetInstallPath();
            // Built before the empty check, so with no install path the logged path is just
            // \AutoUpdateManager.exe.
            string strAutoUpdateManagerPath = strInstallPath + "\\AutoUpdateManager.exe";
            Helper.AddLog(strAutoUpdateManagerPath);
            if (strInstallPath != "")
            {
                int iRet = Interop.CreateProcessAsSystemUser(strAutoUpdateManagerPath, strInstallPath);
                if (iRet == 0)
                {
                    Helper.AddLog("<Launch AutoUpdate Manager App Done.>");
                }
                else
                {
                    switch (iRet)
                    {
                        case 2:
                            Helper.AddLog("DuplicateTokenEx failed!");
                            break;
                        case 3:
                            Helper.AddLog("CreateEnvironmentBlock failed!");
                            break;
                        case 4:
                            Helper.AddLog("CreateProcessAsUser failed!");
                            break;
                        default:
                            Helper.AddLog("Unknown error when Launch AutoUpdate manager!");
                            break;
                    }
                    bResult = false;
                }
            }
            else
            {
                Helper.AddLog("Cannot get AutoUpdate InstallPath!");
                bResult = false;
            }

            return bResult;
        }

        // 通过SID，得到用户级(User level)的HKEY_CURRENT_USER注册表项路径
        private void GetUserLevelRegistryPath(string strSID)
        {
            // A non-zero result here selects the administrator branch, whose key sits under
            // HKEY_LOCAL_MACHINE; zero selects the per-user branch under the user's VirtualStore
            // in HKEY_USERS, where Windows redirects machine-wide registry writes made by
            // non-elevated processes.
            int iRet = Helper.CheckRegKeyExist("HKEY_USERS", string.Format("{0}_Classes\\VirtualStore", strSID));
            Helper.AddLog(string.Format("Check HKEY_USERS\\{0}_Classes\\VirtualStore, return {1}", strSID, iRet));
            if (iRet != 0)
            {
                m_bIsAdmin = true;
                // In both branches a non-zero result for the Wow6432Node check is taken as 32-bit
                // Windows; otherwise Wow6432Node is inserted before the product subkey.
                iRet = Helper.CheckRegKeyExist("HKEY_LOCAL_MACHINE", @"SOFTWARE\Wow6432Node");
                Helper.AddLog(string.Format("Check HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node, return {0}", iRet));
                if (iRet != 0)
                {
                    m_bIs64BitWindows = false;
                    m_strUserLevelRegistryMainKey = "HKEY_LOCAL_MACHINE";
                    m_strUserLevelRegistrySubKey = @"SOFTWARE\Welvarel";
                }
                else
                {
                    m_bIs64BitWindows = true;
                    m_strUserLevelRegistryMainKey = "HKEY_LOCAL_MACHINE";
                    m_strUserLevelRegistrySubKey = @"SOFTWARE\Wow6432Node\Welvarel";
                }
            }
            else
            {
                m_bIsAdmin = false;
                // For example, zero from both checks yields HKEY_USERS and
                // <SID>_Classes\VirtualStore\MACHINE\SOFTWARE\Wow6432Node followed by the product
                // subkey.
                iRet = Helper.CheckRegKeyExist("HKEY_USERS", string.Format(@"{0}_Classes\VirtualStore\MACHINE\SOFTWARE\Wow6432Node", strSID));
                Helper.AddLog(string.Format("Check HKEY_USERS\\{0}_Classes\\VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node, return {1}", strSID, iRet));
                if (iRet != 0)
                {
                    m_bIs64BitWindows = false;
                    m_strUserLevelRegistryMainKey = "HKEY_USERS";
                    m_strUserLevelRegistrySubKey = string.Format(@"{0}_Classes\VirtualStore\MACHINE\SOFTWARE\Welvarel", strSID);
                }
                else
                {
                    m_bIs64BitWindows = true;
                    m_strUserLevelRegistryMainKey = "HKEY_USERS";
                    m_strUserLevelRegistrySubKey = string.Format(@"{0}_Classes\VirtualStore\MACHINE\SOFTWARE\Wow6432Node\Welvarel", strSID);
                }
            }
            // The two flags are only logged here; the chosen path is what the caller uses.
            if (m_bIsAdmin)
            {
                Helper.AddLog("Current user is 'administrator'");
            }
            else
            {
                Helper.AddLog("Current user isn't 'administrator'");
            }
            if (m_bIs64BitWindows)
            {
                Helper.AddLog("Current Windows is '64 bits'");
            }
            else
            {
                Helper.AddLog("Current Windows isn't '64 bits'");
            }
            Helper.AddLog(string.Format("User level Registry Path: {0}\\{1}", m_strUserLevelRegistryMainKey, m_strUserLevelRegistrySubKey));
        }

        // 写AutoUpdateSvr的版本信息到日志
        void WriteVersionToLog()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string strVersion = assembly.GetName().Version.ToString(); // 1.0.0.2
            int iCharPos = strVersion.LastIndexOf(".");
            strVersion = strVersion.Substring(0, iCharPos);
            Helper.AddLog(string.Format("AutoUpdate Service Version: {0}", strVersion));
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tick of the System.Timers.Timer, so a tick can
        /// arrive while the previous round is still working. The busy flag, checked and set under
        /// the lock, makes such a tick return at once. The first tick comes one full interval after
        /// OnStart, not immediately.
        /// </summary>
        void timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
            // 忙时，直接返回
            lock (m_objTimer1Lock)
            {
                if (m_bTimer1IsBusy) return;
                m_bTimer1IsBusy = true;
            }

            Helper.AddLog("");
            Helper.AddLog(string.Format("<New round starting...({0})>", iTimerCount));
            Helper.AddLog("<Check user logged on or not.>");
            string strSID = string.Empty;
            // When GetSID returns false, the round only writes log lines; no path, status or
            // interval changes.
            bool bIsUserLogin = Interop.GetSID(out strSID);
            if (bIsUserLogin)
            {
                Helper.AddLog(string.Format("Current SID is: '{0}'", strSID));

                Helper.AddLog("<Anylize current system, get User SID and Product info registry path.>");
                // Recomputed every round from the current SID, then pushed to the native helper
                // and saved to registry.ini before any status is read below.
                GetUserLevelRegistryPath(strSID);

                Helper.AddLog("Set Registry path into global vars.");
                Helper.SetProductInfoRegistryPath(m_strUserLevelRegistryMainKey, m_strUserLevelRegistrySubKey);
                Helper.AddLog("Save registry path into registry.ini.");
                Helper.SaveRegistryPathToIni(m_strUserLevelRegistryMainKey, m_strUserLevelRegistrySubKey);

                WriteVersionToLog();

                Helper.AddLog("<Show current statuses>");
                string strStatus = Helper.GetUpdateStatus();
                Helper.AddLog(string.Format("UpdateStatus: {0}", strStatus));

                strStatus = Helper.GetAppPathRunAfterInstall();
                Helper.AddLog(string.Format("AppPathAfterInstall: {0}", strStatus));

                // Its body runs only in the first round with a logged-on user and may rewrite the
                // status, so the status is read again afterwards.
                StartupOneTimeTask();

                strStatus = Helper.GetUpdateStatus();

                // ManagerDone launches the after-install app as the normal user and returns to
                // Ready and the normal interval. Ready or empty asks the helper for the latest
                // version. Any other status, such as AfterRestart left by the startup task,
                // reaches the last branch and keeps the current interval.
                if (strStatus == @"ManagerDone")      // 启动App (更新最新版以后的App、或安装后的App)
                {
                    Helper.AddLog("<Launch App after installation.>");
                    string strPathApp = Helper.GetAppPathRunAfterInstall();
                    if (strPathApp != "")
                    {
                        Helper.AddLog(string.Format("App will being launched: {0}", strPathApp));
                        // For C:\Apps\Tool.exe the app starts with C:\Apps as the directory passed
                        // along.
                        string strDirectoryName = Path.GetDirectoryName(strPathApp);
                        // 调用启动App函数
                        int iRet = Interop.CreateProcessAsNormalUser(strPathApp, strDirectoryName);
                        if (iRet == 0)
                        {
                            Helper.AddLog("Launching app succeeded.");

                        }
                        else
                        {
                            Helper.AddLog("Launching app failed.");
                        }
                    }
                    else
                    {
                        Helper.AddLog("No app need to run after installation");
                    }
                    Helper.AddLog("<Update Status to 'Ready'.>");
                    Helper.SetUpdateStatus("Ready");

                    // 更新定时器时间为正常 (Checked OK)
                    Helper.AddLog(string.Format("<Set normal speed Timer. ({0} seconds)>", m_iNormalTimerInterval));
                    // Setting Interval on the running timer also restarts its count, so the next
                    // round starts a full normal period from now.
                    m_timer.Interval = m_iNormalTimerInterval * 1000;
                    
                }
                else if (strStatus == "Ready" || strStatus == "")
                {
                    Helper.AddLog("<Start to check update.>");
                    // Only 1 changes anything; 0 and every other code leave status and interval as
                    // they are, so polling continues at the current speed.
                    int iRet = Helper.GetLatestVersion();
                    switch (iRet)
                    {
                        case 0:
                            break;
                        case 1:
                            // 启动应用程序 (Checked OK)
                            Helper.AddLog("<Launch AutoUpdate Manager App.>");
                            LaunchAutoUpdateManager();
                            // 更新定时器时间为快速 (Checked OK)
                            Helper.AddLog(string.Format("<Set fast speed Timer. ({0} seconds)>", m_iFastTimerInterval));
                            // Within the shown code, only the ManagerDone branch sets the normal
                            // period back.
                            m_timer.Interval = m_iFastTimerInterval * 1000;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Helper.AddLog("<Unknown error when check update.>");
                }
            }
            else
            {
                Helper.AddLog(@"Get SID failed! May be no user logged on! By pass checking update!");
            }
            // iTimerCount++ is a post-increment, so the end line shows the same number as the
            // start line and the next round logs the next number.
            Helper.AddLog(string.Format("<New round end...({0})>", iTimerCount++));
            Helper.AddLog(""); //Empty Line.
            m_bTimer1IsBusy = false;
        }

        protected override void OnStart(string[] args)
        {
                WriteVersionToLog();


                // 从注册表中读取检查自动更新(version.info)的时间间隔
                string strInterval = Helper.GetCheckUpdateInterval();    // Timer定时间隔
                // A non-empty result replaces the 1800 s default, read as seconds; for example
                // 3600 gives a 3600000 ms timer.
                if (strInterval != "")
                {
                    m_iNormalTimerInterval = Convert.ToInt32(strInterval);
                    Helper.AddLog(string.Format("Check Update Interval={0}", strInterval));
                }
                else
                {
                    Helper.AddLog("Cannot get Interval!");
                }
                // OnStop disposes this timer, so stopping the service relies on OnStart having
                // created it.
                m_timer = new System.Timers.Timer();    // 创建定时器
                m_timer.Elapsed += new ElapsedEventHandler(timer1_Elapsed);
                Helper.AddLog(string.Format("<Set normal speed Timer. ({0} seconds)>", m_iNormalTimerInterval));
                m_timer.Interval = m_iNormalTimerInterval * 1000;
                m_timer.Enabled = true;  // m_timer.Enabled = true; m_timer.Start();相同
                m_timer.Start(); // m_timer.Enabled = true; m_timer.Start();相同
        }

        // 服务启动后运行的一次性处理任务
        void StartupOneTimeTask()
        {
            // m_bNotRunned is static and never set back to true, so within one service process the
            // rest of this method runs once, in the first round that found a SID.
            if (m_bNotRunned)
            {
                m_bNotRunned = false;
            }
            else
            {
                // 服务启动后，一次性任务只能执行一次
                return;
            }
            Helper.AddLog("<Startup one time task running.>");
            Helper.AddLog("Sevice Process: 4!");

                Helper.AddLog("<Check status is 'NeedRestart' or not.>");
                string strStatus = Helper.GetUpdateStatus();
                Helper.AddLog(string.Format("Get Update Status: {0}", strStatus));
                // NeedRestart becomes AfterRestart before the manager is launched again and the
                // timer switched to the fast period; any other status is reset to Ready.
                if (strStatus == "NeedRestart")
                {
                    // 设置状态值为AfterRestart
                    Helper.AddLog("<Update Status to 'AfterRestart'.>");
                    Helper.SetUpdateStatus("AfterRestart");
                    // 重启应用程序
                    Helper.AddLog("<Launch AutoUpdate Manager App.>");
                    LaunchAutoUpdateManager();
                    // 更新定时器时间为快速 (Checked OK)
                    Helper.AddLog(string.Format("<Set fast speed Timer. ({0} seconds)>", m_iFastTimerInterval));
                    m_timer.Interval = m_iFastTimerInterval * 1000;
                }
                else
                {
                    Helper.AddLog("<Check unexception errors.>");

                    Helper.AddLog("<Update Status to 'Ready'.>");
                    Helper.SetUpdateStatus("Ready");
                }

          

            // These four values are written in either branch, once per service process.
            Helper.SetUpdateRegistryValue("AutoUpdate", "1");
            Helper.SetUpdateRegistryValue("EmailAddress", "xxx@xxx.xxx");
            Helper.SetUpdateRegistryValue("RegisterCode", "000000000000AAAAAAAAAAAA");
            Helper.SetUpdateRegistryValue("VersionType", "1");

            Helper.AddLog("<Initial Service Done!>");
            Helper.AddLog("<Startup One time task Done!>");
        }

        /// <summary>
        /// Disposes the timer created in OnStart so no new rounds are scheduled, then logs marker
        /// 5.
        /// </summary>
        protected override void OnStop()
        {
            m_timer.Dispose();
            Helper.AddLog("Sevice Process: 5!");
        }

        /// <summary>
        /// Statics shared by all timer rounds; iTimerCount numbers the rounds in the log.
        /// </summary>
        static int iTimerCount = 0;    // 定时器运行个数
        static bool m_bTimer1IsBusy = false; //定时器运行前，是否忙
        /// <summary>
        /// Guards only the check-and-set of m_bTimer1IsBusy at the top of timer1_Elapsed.
        /// </summary>
        static readonly object m_objTimer1Lock = new object();  // 检查并设置m_bTimer1IsBusy时加锁
        static bool m_bNotRunned = true;        // 是否已经运行过一次，用于只执行一次的情况

    }
}
