/*
 * Starts programs in the interactive console session from a process outside it, and reads the SID
 * of that session's user. GetSID and CreateProcessAsNormalUser take the console session's user
 * token through Helper, while CreateProcessAsSystemUser opens this process's own token instead.
 * Both launchers pass the token to CreateProcessWithToken, which owns it from then on. It
 * duplicates the token as a primary token, moves the copy into the console session if asked,
 * builds that token's environment block and creates the process on the interactive desktop. It
 * releases the tokens and the environment block on each return path.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AutoUpdateSrvc
{
    /// <summary>
    /// Calls into the logged-on user's session: the user's SID, and starting a program as that
    /// user or as the service's own account on the user's desktop.
    /// </summary>
    public class Interop
    {
        #region Windows API
        /// <summary>
        /// This is the value WTSGetActiveConsoleSessionId returns when no session is attached to
        /// the console. Each public method checks for it before asking for a token.
        /// </summary>
        const UInt32 INVALID_SESSION_ID = 0xFFFFFFFF;
        /// <summary>
        /// These are TOKEN_INFORMATION_CLASS values: TokenUser asks for the token's TOKEN_USER, and
        /// TokenSessionId for the session the token belongs to.
        /// </summary>
        const int TokenUser = 1;
        const int TokenSessionId = 12;
        const UInt32 TOKEN_ALL_ACCESS = 0xF01FF;
        /// <summary>
        /// Passed to DuplicateTokenEx, these ask for a primary token, which is the kind of token
        /// CreateProcessAsUser needs.
        /// </summary>
        const int SecurityIdentification = 1;
        const int TokenPrimary = 1;
        const UInt32 NORMAL_PRIORITY_CLASS = 0x20;
        const UInt32 CREATE_NEW_CONSOLE = 0x10;
        /// <summary>
        /// CREATE_UNICODE_ENVIRONMENT is set because the block from CreateEnvironmentBlock is
        /// UTF-16. Without the flag the new process would read the block as ANSI.
        /// </summary>
        const UInt32 CREATE_UNICODE_ENVIRONMENT = 0x400;

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool GetTokenInformation(IntPtr hToken, int tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool SetTokenInformation(IntPtr hToken, int tokenInformationClass, ref UInt32 tokenInformation, int tokenInformationLength);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool ConvertSidToStringSid(IntPtr pSid, out string strSid);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr processHandle, UInt32 desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool DuplicateTokenEx(IntPtr hExistingToken, UInt32 dwDesiredAccess, ref Helper.SECURITY_ATTRIBUTES lpTokenAttributes,
                                            int impersonationLevel, int tokenType, out IntPtr phNewToken);

        [DllImport("userenv.dll", SetLastError = true)]
        static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);
        #endregion

        // 得到当前登录用户(控制台会话)的SID
        public static bool GetSID(out string strSID)
        {
            // strSID is already empty when the method returns false because no session or user
            // token was found.
            strSID = string.Empty;
            IntPtr hToken = IntPtr.Zero;
            UInt32 dwSessionId = Helper.WTSGetActiveConsoleSessionId();
            if (dwSessionId == INVALID_SESSION_ID || !Helper.WTSQueryUserToken(dwSessionId, ref hToken))
            {
                return false;
            }
            try
            {
                int iLength;
                // This is a size query. With a null buffer and length 0 the call fails, but it
                // writes the needed byte count into iLength, which sizes the buffer below.
                GetTokenInformation(hToken, TokenUser, IntPtr.Zero, 0, out iLength);
                IntPtr pTokenUser = Marshal.AllocHGlobal(iLength);
                try
                {
                    // TOKEN_USER starts with the pointer to the user's SID
                    return GetTokenInformation(hToken, TokenUser, pTokenUser, iLength, out iLength)
                        && ConvertSidToStringSid(Marshal.ReadIntPtr(pTokenUser), out strSID);
                }
                finally
                {
                    Marshal.FreeHGlobal(pTokenUser);
                }
            }
            finally
            {
                // The token from WTSQueryUserToken is closed on every path after it was obtained,
                // including when the SID lookup fails.
                CloseHandle(hToken);
            }
        }

        // 以当前登录用户的身份启动程序. 返回: 0 成功, 2 DuplicateTokenEx失败, 3 CreateEnvironmentBlock失败, 4 CreateProcessAsUser失败
        public static int CreateProcessAsNormalUser(string strPath, string strDirectory)
        {
            IntPtr hToken = IntPtr.Zero;
            UInt32 dwSessionId = Helper.WTSGetActiveConsoleSessionId();
            if (dwSessionId == INVALID_SESSION_ID || !Helper.WTSQueryUserToken(dwSessionId, ref hToken))
            {
                // A return of 1 means there is no console session or no user token for it. In that
                // case no token was opened, so nothing needs closing.
                return 1;
            }
            // The user token already belongs to the console session, so no session id is set, and
            // 0 only fills the parameter.
            return CreateProcessWithToken(hToken, 0, false, strPath, strDirectory);
        }

        // 以服务自身(System)的身份在当前登录用户的会话中启动程序, 返回值同CreateProcessAsNormalUser
        public static int CreateProcessAsSystemUser(string strPath, string strDirectory)
        {
            IntPtr hToken;
            UInt32 dwSessionId = Helper.WTSGetActiveConsoleSessionId();
            // The process's own token is opened with full access so that it can be duplicated. It
            // keeps its own session until CreateProcessWithToken changes the copy's session id.
            if (dwSessionId == INVALID_SESSION_ID || !OpenProcessToken(Process.GetCurrentProcess().Handle, TOKEN_ALL_ACCESS, out hToken))
            {
                return 1;
            }
            return CreateProcessWithToken(hToken, dwSessionId, true, strPath, strDirectory);
        }

        /// <summary>
        /// Takes ownership of hToken and closes it in the finally block whatever the outcome, so
        /// callers must not close it themselves. A failing step returns its code before any later
        /// step runs.
        /// </summary>
        static int CreateProcessWithToken(IntPtr hToken, UInt32 dwSessionId, bool bSetSession, string strPath, string strDirectory)
        {
            IntPtr hDupToken = IntPtr.Zero;
            IntPtr pEnvironment = IntPtr.Zero;
            try
            {
                Helper.SECURITY_ATTRIBUTES sa = new Helper.SECURITY_ATTRIBUTES();
                sa.nLength = Marshal.SizeOf(sa);
                // CreateProcessAsUser needs a primary token. Working on a duplicate also leaves
                // the caller's token unchanged when the session id is rewritten below.
                if (!DuplicateTokenEx(hToken, TOKEN_ALL_ACCESS, ref sa, SecurityIdentification, TokenPrimary, out hDupToken))
                {
                    return 2;
                }
                if (bSetSession)
                {
                    // Moves the copy into the console session, so the program's windows appear on
                    // that user's desktop.
                    SetTokenInformation(hDupToken, TokenSessionId, ref dwSessionId, sizeof(UInt32));
                }
                // With bInherit false, the block holds the token user's own variables and none
                // from this process.
                if (!CreateEnvironmentBlock(out pEnvironment, hDupToken, false))
                {
                    return 3;
                }
                Helper.STARTUPINFO si = new Helper.STARTUPINFO();
                si.cb = Marshal.SizeOf(si);
                // This is the default desktop of the interactive window station, where the
                // logged-on user sees windows.
                si.lpDesktop = @"winsta0\default";
                Helper.PROCESS_INFORMATION pi = new Helper.PROCESS_INFORMATION();
                // The thread handle gets the same attributes as the process.
                Helper.SECURITY_ATTRIBUTES saThread = sa;
                if (!Helper.CreateProcessAsUser(hDupToken, strPath, null, ref sa, ref saThread, false,
                        NORMAL_PRIORITY_CLASS | CREATE_NEW_CONSOLE | CREATE_UNICODE_ENVIRONMENT, pEnvironment, strDirectory, ref si, ref pi))
                {
                    return 4;
                }
                // Nothing waits for the program, so both handles returned by CreateProcessAsUser
                // are closed at once. Closing them does not stop the program.
                CloseHandle(pi.hThread);
                CloseHandle(pi.hProcess);
                return 0;
            }
            finally
            {
                // Only what was created is released. A zero value means that step did not run or
                // failed.
                if (pEnvironment != IntPtr.Zero) DestroyEnvironmentBlock(pEnvironment);
                if (hDupToken != IntPtr.Zero) CloseHandle(hDupToken);
                CloseHandle(hToken);
            }
        }
    }
}
