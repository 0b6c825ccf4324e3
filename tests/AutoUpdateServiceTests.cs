using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using AutoUpdateSrvc;
using Xunit;

namespace NetGuard.Tests
{
    /// <summary>
    /// The update service's start, rounds and stop, through its own OnStart and timer handler and
    /// the UpdateHelper / WinSession stand-ins, each test in a fresh state folder.
    /// </summary>
    [Collection("Environment")]
    public class AutoUpdateServiceTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "aus-" + Guid.NewGuid().ToString("N"));
        readonly AutoUpdateService _service = new AutoUpdateService();

        public AutoUpdateServiceTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "app"));
            Process.Start("chmod", "-R 777 " + _dir).WaitForExit();
            Environment.SetEnvironmentVariable("UPDATEHELPER_DIR", _dir);
            Environment.SetEnvironmentVariable("WTS_CONSOLE_USER", "nobody");
            File.WriteAllText(Path.Combine(_dir, "version.info"), "1.1.0\n");
            typeof(AutoUpdateService).GetField("m_bNotRunned", Any).SetValue(null, true);
            typeof(AutoUpdateService).GetField("m_bTimer1IsBusy", Any).SetValue(null, false);
            typeof(Helper).GetMethod("SetProductInfoRegistryPath").Invoke(null, new object[] { "HKEY_LOCAL_MACHINE", @"SOFTWARE\Welvarel" });
        }

        public void Dispose()
        {
            Timer().Dispose();
            Environment.SetEnvironmentVariable("WTS_CONSOLE_USER", null);
        }

        System.Timers.Timer Timer()
        {
            return (System.Timers.Timer)typeof(AutoUpdateService).GetField("m_timer", Any).GetValue(_service);
        }

        void Registry(string status, string installPath = null)
        {
            File.WriteAllText(Path.Combine(_dir, "registry.txt"),
                "[HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvarel]\n" +
                "InstallPath=" + (installPath ?? Path.Combine(_dir, "app")) + "\n" +
                "CheckUpdateInterval=3600\nVersion=1.0.0\n" +
                "AppPathRunAfterInstall=" + Path.Combine(_dir, "app", "NetGuard.exe") + "\n" +
                "UpdateStatus=" + status + "\n");
        }

        /// <summary>Places a program that writes its uid into the named file.</summary>
        void Program(string name, string output)
        {
            string path = Path.Combine(_dir, "app", name);
            File.WriteAllText(path, "#!/bin/sh\nid -u > " + Path.Combine(_dir, output) + "\n");
            Process.Start("chmod", "755 " + path).WaitForExit();
        }

        void Round()
        {
            typeof(AutoUpdateService).GetMethod("timer1_Elapsed", Any).Invoke(_service, new object[] { null, null });
        }

        void StartAndRunRound()
        {
            typeof(AutoUpdateService).GetMethod("OnStart", Any).Invoke(_service, new object[] { new string[0] });
            Round();
        }

        string Log() { return File.ReadAllText(Path.Combine(_dir, "AutoUpdate.log")); }
        string RegistryText() { return File.ReadAllText(Path.Combine(_dir, "registry.txt")); }

        string WaitForFile(string name)
        {
            string path = Path.Combine(_dir, name);
            for (int i = 0; i < 100 && !(File.Exists(path) && new FileInfo(path).Length > 0); i++) Thread.Sleep(50);
            return File.ReadAllText(path).Trim();
        }

        [Fact]
        public void NoConsoleUser_RoundLogsSidFailure_AndNextRoundStillRuns()
        {
            Registry("Ready");
            Environment.SetEnvironmentVariable("WTS_CONSOLE_USER", "no-such-user");
            StartAndRunRound();
            Round();

            string log = Log();
            Assert.Contains("Check Update Interval=3600", log);
            Assert.Equal(2, log.Split(new[] { "Get SID failed!" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, log.Split(new[] { "<New round end...(" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void NewerVersion_ReadyWritesValuesAndLaunchesManager_ThenFastTimer()
        {
            Registry("Ready");
            Program("AutoUpdateManager.exe", "manager.txt");
            StartAndRunRound();

            Assert.Equal("0", WaitForFile("manager.txt"));   // started as the service's own user
            string registry = RegistryText();
            Assert.Contains("UpdateStatus=Ready", registry);
            Assert.Contains("AutoUpdate=1", registry);
            Assert.Contains("VersionType=1", registry);
            Assert.Contains(@"SubKey=SOFTWARE\Welvarel", File.ReadAllText(Path.Combine(_dir, "registry.ini")));
            Assert.Contains("<Launch AutoUpdate Manager App Done.>", Log());
            Assert.Equal(10000, Timer().Interval);
        }

        [Fact]
        public void NeedRestartAtStart_BecomesAfterRestart_AndLaunchesManager()
        {
            Registry("NeedRestart");
            Program("AutoUpdateManager.exe", "manager.txt");
            StartAndRunRound();

            Assert.Equal("0", WaitForFile("manager.txt"));
            Assert.Contains("UpdateStatus=AfterRestart", RegistryText());
            Assert.Contains("<Update Status to 'AfterRestart'.>", Log());
        }

        [Fact]
        public void ManagerDone_LaunchesAppAsConsoleUser_BackToReadyAndNormalTimer()
        {
            // the start task sets Ready; the manager reports ManagerDone while the service runs
            Registry("Ready");
            File.WriteAllText(Path.Combine(_dir, "version.info"), "1.0.0\n");
            Program("NetGuard.exe", "app.txt");
            StartAndRunRound();
            File.WriteAllText(Path.Combine(_dir, "registry.txt"), RegistryText().Replace("UpdateStatus=Ready", "UpdateStatus=ManagerDone"));
            Round();

            Assert.Equal("65534", WaitForFile("app.txt"));   // nobody's uid
            Assert.Contains("UpdateStatus=Ready", RegistryText());
            Assert.Contains("Launching app succeeded.", Log());
            Assert.Equal(3600000, Timer().Interval);
        }

        [Fact]
        public void ManagerMissing_LaunchFailureCodeReachesLog()
        {
            Registry("Ready", Path.Combine(_dir, "missing"));
            StartAndRunRound();

            Assert.Contains("CreateProcessAsUser failed!", Log());
            Assert.DoesNotContain("<Launch AutoUpdate Manager App Done.>", Log());
        }

        [Fact]
        public void Stop_LogsStopLine()
        {
            Registry("Ready");
            StartAndRunRound();
            typeof(AutoUpdateService).GetMethod("OnStop", Any).Invoke(_service, null);

            Assert.EndsWith("Sevice Process: 5!", Log().TrimEnd());
        }
    }
}
