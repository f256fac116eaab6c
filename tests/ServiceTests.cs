using System;
using System.IO;
using System.Reflection;
using System.Timers;
using HostBackupHelp;
using Xunit;

namespace HostBackup.Tests
{
    public class ServiceTests
    {
        private static object Call(HelpClass help, string method)
        {
            return typeof(HelpClass).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(help, new object[] { null, null });
        }

        private static T Field<T>(HelpClass help, string field)
        {
            return (T)typeof(HelpClass).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
        }

        [Fact]
        public void ImmediateRequestOnAnInvalidFileIsLoggedAndDropped()
        {
            Host.Reset();
            Window.Run(w => { });
            Host.SetXml("immediate", "isExecute", "1");
            Call(new HelpClass(), "_tis_Elapsed");
            Assert.Contains("参数配置地址不能为空", Host.Logs("Error"));
            Assert.Equal("0", Host.Xml("immediate", "isExecute"));
        }

        [Fact]
        public void EachScheduleRequestArmsOneTimerAtTheSavedDayPlan()
        {
            Host.Reset();
            Host.ValidSettings();
            Host.SetXml("ScheduledTask", "isdayandweek", "0");
            Host.SetXml("ExecuteTask", "isExecute", "1");
            Host.SetXml("ExecuteTask", "enforce", "1");
            HelpClass help = new HelpClass();
            Call(help, "_tis_Elapsed");
            Timer first = Field<Timer>(help, "tm");
            Assert.Equal(DateTime.Today.AddDays(2).AddHours(12), Field<DateTime>(help, "t1"));
            Assert.Equal("0", Host.Xml("ExecuteTask", "enforce"));
            Host.SetXml("ExecuteTask", "enforce", "1");
            Call(help, "_tis_Elapsed");
            Timer second = Field<Timer>(help, "tm");
            bool firstRuns = first.Enabled, secondRuns = second.Enabled;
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
            Host.SetXml("ExceptionTask", "ExecuteTime", DateTime.Now.AddSeconds(12).ToString());
            Host.Service.Start();
            Assert.True(Host.WaitFor(() => File.Exists(Host.Share + "/photos/b.txt"), 40));
            Assert.True(Host.WaitFor(() => Host.Xml("ExceptionTask", "isErr") == "0"));
            Assert.True(File.Exists(Host.Share + "/docs/a.txt"));
        }
    }
}
