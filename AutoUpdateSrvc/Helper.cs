/*
 * Declares the platform-invoke entry points the service calls. These are functions exported by the
 * native UpdateHelper.dll for logging, update status, registry values, version checks and install
 * paths, plus Win32 structures and session, token and process-creation calls. Every member is a
 * static extern method or a plain struct, so the class keeps no state of its own.
 */
using System;



using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;



namespace AutoUpdateSrvc
{
    public class Helper
    {
        #region 自动更新程序中用Log日志
        /// <summary>
        /// No CharSet is given on the UpdateHelper.dll imports, so strings are marshalled as ANSI
        /// in both directions.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "AddLog")]
        public static extern void AddLog(String str);
        #endregion

        #region 得到最新的版本
        /// <summary>
        /// timer1_Elapsed acts only on a return of 1, launching the manager and switching to the
        /// fast interval.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "GetLatestVersion")]
        public static extern int GetLatestVersion();
        #endregion
        #region 获取状态
        /// <summary>
        /// The service compares the returned text with ManagerDone, Ready, NeedRestart and the
        /// empty string, and passes Ready and AfterRestart to SetUpdateStatus.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "GetUpdateStatus")]
        public static extern string GetUpdateStatus();
        #endregion
        #region 设置状态
        [DllImport("UpdateHelper.dll", EntryPoint = "SetUpdateStatus")]
        public static extern void SetUpdateStatus(string strStatus);
        #endregion
        #region 获取注册表值
        [DllImport("UpdateHelper.dll", EntryPoint = "GetUpdateRegistryValue")]
        public static extern string GetUpdateRegistryValue(string strRegistryValueName);
        #endregion
        #region 设置注册表值
        [DllImport("UpdateHelper.dll", EntryPoint = "SetUpdateRegistryValue")]
        public static extern void SetUpdateRegistryValue(string strRegistryValueName, string strValue);
        #endregion

        #region 从注册表中得到检查更新的间隔
        /// <summary>
        /// Returned as text; the service converts a non-empty result with Convert.ToInt32 and
        /// treats it as seconds.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "GetCheckUpdateInterval")]
        public static extern string GetCheckUpdateInterval();
        #endregion
        #region 得到PCSuite的安装路径
        /// <summary>
        /// An empty result makes LaunchAutoUpdateManager skip the launch and return false.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "GetInstallPath")]
        public static extern string GetInstallPath();
        #endregion
        #region 得到安装后要运行的程序路径
        [DllImport("UpdateHelper.dll", EntryPoint = "GetAppPathRunAfterInstall")]
        public static extern string GetAppPathRunAfterInstall();
        #endregion

        #region 检查注册表中某个键是否存在
        /// <summary>
        /// The service only distinguishes zero from non-zero results.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "CheckRegKeyExist")]        // 检查注册表中某个键是否存在
        public static extern int CheckRegKeyExist(string strKey, string strSubKey);
        #endregion

        #region 设置用户级键值路径
        /// <summary>
        /// The root key name, such as HKEY_USERS, and the subkey are passed separately, here and to
        /// SaveRegistryPathToIni.
        /// </summary>
        [DllImport("UpdateHelper.dll", EntryPoint = "SetProductInfoRegistryPath")]      // 设置用户级键值路径
        public static extern int SetProductInfoRegistryPath(string strRootKey, string strSubKey);
        #endregion
        #region 保存用户级键值路径到ini文件中
        [DllImport("UpdateHelper.dll", EntryPoint = "SaveRegistryPathToIni")]      // 保存用户级键值路径到ini文件中
        public static extern int SaveRegistryPathToIni(string strRootKey, string strSubKey);
        #endregion

        /// <summary>
        /// C# structs default to sequential layout, so this matches the Win32 PROCESS_INFORMATION
        /// without an attribute; hProcess and hThread come back as open handles the caller owns and
        /// must close.
        /// </summary>
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }
        /// <summary>
        /// nLength must hold the struct's size in bytes before it is passed to Win32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public Int32 nLength;
            public IntPtr lpSecurityDescriptor;
            public Int32 bInheritHandle;
        }

        /// <summary>
        /// Unicode here matches the wide entry point that CharSet.Auto selects for
        /// CreateProcessAsUser on current Windows; cb must hold the marshalled size, and lpDesktop
        /// names the window station and desktop for the new process.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct STARTUPINFO
        {
            public Int32 cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public Int32 dwX;
            public Int32 dwY;
            public Int32 dwXSize;
            public Int32 dwYSize;
            public Int32 dwXCountChars;
            public Int32 dwYCountChars;
            public Int32 dwFillAttribute;
            public Int32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }



        /// <summary>
        /// Returns the session attached to the physical console, or 0xFFFFFFFF when none is
        /// attached.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "WTSGetActiveConsoleSessionId")]
        public static extern UInt32 WTSGetActiveConsoleSessionId();

        /// <summary>
        /// Requires the SE_TCB_NAME privilege, which LocalSystem services hold; the primary token
        /// returned in Token must be closed by the caller.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSQueryUserToken", SetLastError = true)]
        public static extern bool WTSQueryUserToken(UInt32 sessionId, ref IntPtr Token);

        /// <summary>
        /// Starts a process under the given token; after a false return, SetLastError lets
        /// Marshal.GetLastWin32Error report the cause.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CreateProcessAsUser", CharSet = CharSet.Auto, SetLastError = true)]
        public extern static bool CreateProcessAsUser(IntPtr hToken, String lpApplicationName, String lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes,
                                                      ref SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles, UInt32 dwCreationFlags, IntPtr lpEnvironment,
                                                      String lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);

        
    }
}
