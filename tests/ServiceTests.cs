/*
 * Tests HelpClass, the service's backup engine, mostly in-process. Private handlers are invoked by
 * reflection as their timers would invoke them, and private timers and fields are read back.
 * Outcomes are checked in the settings file, logs, share folder, connections file and received
 * mail. Holding HelpClass's own lock stalls a running copy so timeout and replacement cases can be
 * staged; only the last test starts the real service.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using HostBackupHelp;
using Xunit;

namespace HostBackup.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Invokes a private handler with a null sender and null event arguments, the shape of a
        /// timer's Elapsed handler.
        /// </summary>
        private static object Call(HelpClass help, string method)
        {
            return typeof(HelpClass).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(help, new object[] { null, null });
        }

        /// <summary>HelpClass's lock: while a test holds it, no output of a copy is handled, so the backup runs on.</summary>
        private static readonly object Sync = typeof(HelpClass).GetField("obj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Reads a private instance field of HelpClass by name, used for its schedule timer and
        /// next run time.
        /// </summary>
        private static T Field<T>(HelpClass help, string field)
        {
            return (T)typeof(HelpClass).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
        }

        [Fact]
        public void ImmediateRequestOnAnInvalidFileIsLoggedAndDropped()
        {
            Host.Reset();
            // Opening the form once writes the client's default settings, whose empty address
            // fails verification.
            Window.Run(w => { });
            Host.SetXml("immediate", "isExecute", "1");
            Call(new HelpClass(), "pollTimer_Elapsed");
            Assert.Contains("参数配置地址不能为空", Host.Logs("Error"));
            // The immediate request is cleared even though it failed, so the next poll does not
            // retry it.
            Assert.Equal("0", Host.Xml("immediate", "isExecute"));

            // Every listed folder gone, as 保存列表 then writes it: the share is not mapped.
            Host.ValidSettings();
            // An empty backup list is refused before the share is mapped, so no connection is
            // recorded.
            Host.SetXml("backpathList", null, "");
            Host.SetXml("immediate", "isExecute", "1");
            Call(new HelpClass(), "pollTimer_Elapsed");
            Assert.Contains("备份列表不能为空", Host.Logs("Error"));
            Assert.Equal("", Host.Connections());
        }

        [Fact]
        public void TimeoutEndsTheBackupAndTheNextBackupRunsWhole()
        {
            Host.Reset();
            Host.ValidSettings();
            // A zero time-out lets the timeout timer end the backup while the held lock keeps the
            // copy's output from being handled; the wait for the log stays inside the lock so the
            // copy cannot finish first.
            Host.SetXml("ScheduledTask", "timeOut", "0");
            Host.SetXml("immediate", "isExecute", "1");
            HelpClass help = new HelpClass();
            lock (Sync)
            {
                Call(help, "pollTimer_Elapsed");
                Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("由于备份超时,已关闭磁盘共享")));
            }
            // Ending by timeout sends a mail, logs the stop, drops the share connection and leaves
            // photos uncopied.
            Assert.True(Host.WaitFor(() => Host.Mails().Contains("由于备份超时，已终止此次备份")));
            Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("由于备份超时，已终止此次备份，等待下次备份")));
            Assert.Equal("", Host.Connections());
            Assert.False(File.Exists(Host.Share + "/photos/b.txt"));

            // With the time-out restored, the same HelpClass runs a full backup, so nothing from
            // the stopped run blocks the next.
            Host.SetXml("ScheduledTask", "timeOut", "72");
            Host.SetXml("immediate", "isExecute", "1");
            Call(help, "pollTimer_Elapsed");
            Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("备份完成,等待下次备份")));
            Assert.True(File.Exists(Host.Share + "/photos/b.txt"));
        }

        /// <summary>
        /// Sends a signal to a process by id; here it pauses the copy process.
        /// </summary>
        [DllImport("libc")]
        private static extern int kill(int pid, int signal);

        [Fact]
        public void ABackupStartedWhileAnotherRunsTakesItsPlace()
        {
            Host.Reset();
            Host.ValidSettings();
            using (FileStream big = File.Create(Host.Dir + "src/docs/big.bin"))
            {
                // 64 << 20 is 67,108,864 bytes, large enough that its copy is still running when
                // paused.
                big.SetLength(64 << 20);
            }
            HelpClass help = new HelpClass();
            Host.SetXml("immediate", "isExecute", "1");
            Call(help, "pollTimer_Elapsed");
            // The first copy is held (SIGSTOP) as soon as it runs, so that backup is still going.
            Process[] copy = new Process[0];
            // Polls the process list, at most 100000 times, until a copy process appears.
            for (int i = 0; i < 100000 && copy.Length == 0; i++)
            {
                copy = Process.GetProcessesByName("Robocopy");
            }
            kill(copy[0].Id, 19);
            // The first backup's timeout timer, read through a private property before the second
            // request replaces it.
            Timer first = (Timer)typeof(HelpClass).GetProperty("_timeoutTr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help, null);
            Host.SetXml("immediate", "isExecute", "1");
            Call(help, "pollTimer_Elapsed");
            // The second request disables the first backup's timer and runs its own backup to the
            // end, copying the whole large file.
            Assert.False(first.Enabled);
            Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("备份完成,等待下次备份")));
            Assert.True(File.Exists(Host.Share + "/photos/b.txt"));
            Assert.Equal(64 << 20, new FileInfo(Host.Share + "/docs/big.bin").Length);
        }

        /// <summary>
        /// Day mode with "2-12:00" from ValidSettings schedules the next run two days from today at
        /// 12:00, and the enforce flag is cleared once handled.
        /// </summary>
        [Fact]
        public void EachScheduleRequestArmsOneTimerAtTheSavedDayPlan()
        {
            Host.Reset();
            Host.ValidSettings();
            Host.SetXml("ScheduledTask", "isdayandweek", "0");
            Host.SetXml("ExecuteTask", "isExecute", "1");
            Host.SetXml("ExecuteTask", "enforce", "1");
            HelpClass help = new HelpClass();
            Call(help, "pollTimer_Elapsed");
            Timer first = Field<Timer>(help, "_scheduleTimer");
            Assert.Equal(DateTime.Today.AddDays(2).AddHours(12), Field<DateTime>(help, "_nextRunTime"));
            Assert.Equal("0", Host.Xml("ExecuteTask", "enforce"));
            // A second request replaces the timer: the old one ends disabled and the new one
            // enabled.
            Host.SetXml("ExecuteTask", "enforce", "1");
            Call(help, "pollTimer_Elapsed");
            Timer second = Field<Timer>(help, "_scheduleTimer");
            bool firstRuns = first.Enabled, secondRuns = second.Enabled;
            // Both timers are stopped before the assertions so neither fires later in the run,
            // whatever the asserts find.
            first.Stop();
            second.Stop();
            Assert.False(firstRuns);
            Assert.True(secondRuns);
        }

        [Fact]
        public void PendingRetryRunsABackupUnderAOneDayWeeklyPlan()
        {
            Host.Reset();
            // The one planned day is tomorrow (0 is Monday).
            Host.ValidSettings((int)DateTime.Today.DayOfWeek % 7 + "");
            Host.SetXml("ExecuteTask", "isExecute", "1");
            Host.SetXml("ExceptionTask", "isErr", "1");
            // The retry falls due 12 seconds from now; the real service gets 40 seconds to run it,
            // after which the retry flag reads 0 and both folders are on the share.
            Host.SetXml("ExceptionTask", "ExecuteTime", DateTime.Now.AddSeconds(12).ToString());
            Host.Service.Start();
            Assert.True(Host.WaitFor(() => File.Exists(Host.Share + "/photos/b.txt"), 40));
            Assert.True(Host.WaitFor(() => Host.Xml("ExceptionTask", "isErr") == "0"));
            Assert.True(File.Exists(Host.Share + "/docs/a.txt"));
        }
    }
}
