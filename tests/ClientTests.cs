/*
 * Tests the client window end to end. Each test resets the shared folder with Host.Reset, then
 * drives the main form through Window.Run by setting its controls and invoking its handlers by
 * name. It checks the message-box texts Window recorded, the settings file read through Host.Xml,
 * and the share connections left behind. Assertions inside the steps run on the window's thread
 * while the form is still open; those after Run see the final state, including every message in
 * the order it was answered.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.ServiceProcess;
using System.Windows.Forms;
using Xunit;

namespace HostBackup.Tests
{
    public class ClientTests
    {
        private static void Account(Window w, string password)
        {
            w.Type("txtipPath", "127.0.0.1");
            w.Type("txtuserName", "acct");
            w.Type("txtuserPwd", password);
        }

        /// <summary>
        /// With no settings file, opening the form writes defaults: a weekly plan on the list
        /// entries at indices 3 and 4 (counted from 0), at 03:00, with time-out 72. The file keeps
        /// the days as those indices while the list shows their labels.
        /// </summary>
        [Fact]
        public void StartWritesTheDefaultSettingsAndCurrentSettingsReloadsTheFile()
        {
            Host.Reset();
            Window.Run(w =>
            {
                Assert.True(w.Get<RadioButton>("rdbWeek").Checked);
                Assert.Equal(new[] { "周四", "周五" }, w.Get<CheckedListBox>("ckbWeek").CheckedItems.Cast<string>());
                Assert.Equal("03:00", w.Get<ComboBox>("cbxWeekTime").Text);
                Assert.Equal("72", w.Get<TextBox>("txtTimeOut").Text);
                Assert.Equal("启用任务", w.Get<Button>("btnTaskStartOrClose").Text);
                Assert.Equal("3,4", Host.Xml("ScheduledTask", "weekDay"));

                // The file is edited behind the form's back, so clicking the current-settings
                // handler proves the boxes are reloaded from disk: address and time-out then show
                // the file's values.
                Host.SetXml("UserSettings", "ipPath", "backup-host");
                Host.SetXml("ScheduledTask", "timeOut", "24");
                w.Click("btncurrentSetting_Click");
                Assert.Equal("backup-host", w.Get<TextBox>("txtipPath").Text);
                Assert.Equal("24", w.Get<TextBox>("txtTimeOut").Text);
            });
        }

        /// <summary>
        /// Answer records a non-message dialog as caption, colon, then its controls' texts joined
        /// by bars in Controls order, which the designer fills as button, version label, name
        /// label; the version label puts its prefix before the product version.
        /// </summary>
        [Fact]
        public void AboutOpensTheAboutDialog()
        {
            Host.Reset();
            Window w = Window.Run(window => window.Click("btnAbout_Click"));
            Assert.Equal("关于我们:确定|版本：1.0.0|HostBackupClient", Assert.Single(w.Dialogs));
        }

        /// <summary>
        /// The same click reports success with the right password and failure with the wrong one;
        /// the empty connections file afterwards shows that neither attempt leaves a share mapped.
        /// </summary>
        [Fact]
        public void TestConnectionSucceedsOnlyWithTheRightPasswordAndLeavesNoConnection()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                Account(window, "secret");
                window.Click("btntestconnection_Click");
                window.Type("txtuserPwd", "wrong");
                window.Click("btntestconnection_Click");
            });
            Assert.Equal(new[] { "测试连接成功", "测试连接失败" }, w.Messages);
            Assert.Equal("", Host.Connections());
        }

        /// <summary>
        /// Before the restore folder exists the handler only shows its wait message and connects
        /// nothing; once the folder is under the share, the next click maps it, recorded as a UNC
        /// path under the account with a newline ending the entry.
        /// </summary>
        [Fact]
        public void RestoreDirectoryConnectsToTheRestoreFolderOnceItIsThere()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                Account(window, "secret");
                window.Click("btnBackdir_Click");
                Assert.Equal("", Host.Connections());
                Directory.CreateDirectory(Host.Share + "/SoldetiaRecovery");
                // Opening the folder ends in Mono's shell-open, which fails here: the connection is
                // what is checked.
                Record.Exception(() => window.Click("btnBackdir_Click"));
            });
            Assert.Equal(new[] { "暂时无法找到还原目录，请稍后再试" }, w.Messages);
            Assert.Equal("\\\\127.0.0.1\\acct\\SoldetiaRecovery\n", Host.Connections());
        }

        /// <summary>
        /// An empty password is refused before anything is written, so ipPath still reads empty
        /// after that click.
        /// </summary>
        [Fact]
        public void SaveSettingsWritesTheAccountAndAsksForABackup()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                Account(window, "");
                window.Click("btnsaveSetting_Click");
                Assert.Equal("", Host.Xml("UserSettings", "ipPath"));
                window.Type("txtuserPwd", "secret");
                window.Click("btnsaveSetting_Click");
            });
            // A good save writes the three account values and raises three flags to 1: the
            // immediate-run request and both ExecuteTask flags, which the service's poll handler
            // acts on.
            Assert.Equal(new[] { "密码不能为空", "保存成功" }, w.Messages);
            Assert.Equal(new[] { "127.0.0.1", "acct", "secret", "1", "1", "1" }, new[] {
                Host.Xml("UserSettings", "ipPath"), Host.Xml("UserSettings", "userName"), Host.Xml("UserSettings", "userPwd"),
                Host.Xml("immediate", "isExecute"), Host.Xml("ExecuteTask", "isExecute"), Host.Xml("ExecuteTask", "enforce") });
        }

        /// <summary>
        /// Five folders a to e exist on disk; each add opens a folder browser that OnDialog answers
        /// with the next folder, so the list ends as a, b, c, d, e in that order.
        /// </summary>
        [Fact]
        public void BackupListAddsRemovesAndSavesFolders()
        {
            Host.Reset();
            string[] folders = "abcde".Select(c => Host.Dir + "src/" + c).ToArray();
            Array.ForEach(folders, f => Directory.CreateDirectory(f));
            Window w = Window.Run(window =>
            {
                ListView list = window.Get<ListView>("lsvBackPath");
                // Saving while the list is still empty is refused with the first message.
                window.Click("btnSavePath_Click");
                foreach (string folder in folders)
                {
                    // The folder browser's form is answered by writing SelectedPath on the dialog
                    // it wraps, reached through the form's private owner field, then pressing its
                    // accept button as a user would.
                    window.OnDialog = dialog =>
                    {
                        FieldInfo owner = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                        ((FolderBrowserDialog)owner.GetValue(dialog)).SelectedPath = folder;
                        dialog.AcceptButton.PerformClick();
                    };
                    window.Click("btnAddPath_Click");
                }
                // Deleting with no row selected gives the second message; then rows 1 and 2 (b and
                // c) are removed together, leaving a, d, e.
                window.Click("btndelPath_Click");
                list.Items[1].Selected = true;
                list.Items[2].Selected = true;
                window.Click("btndelPath_Click");
                Assert.Equal(new[] { folders[0], folders[3], folders[4] }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Removing e from disk before saving shows that saving keeps only folders that
                // still exist: the stored list is a and d joined by a comma, and the save also
                // requests an immediate backup.
                Directory.Delete(folders[4]);
                window.Click("btnSavePath_Click");
            });
            Assert.Equal(new[] { "备份列表不能为空", "请选择路径", "备份路径保存成功" }, w.Messages);
            Assert.Equal(folders[0] + "," + folders[3], Host.Xml("backpathList", null));
            Assert.Equal("1", Host.Xml("immediate", "isExecute"));
        }

        /// <summary>
        /// The day plan is checked first: saving with an empty day count is refused, and a letter
        /// sent to the day box's KeyPress handler is swallowed.
        /// </summary>
        [Fact]
        public void SavePlanStoresTheDayOrWeekPlanAndChecksItsFields()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                CheckedListBox week = window.Get<CheckedListBox>("ckbWeek");
                window.Get<RadioButton>("rdbDay").Checked = true;
                window.Click("btnSavePlan_Click");
                KeyPressEventArgs letter = new KeyPressEventArgs('a');
                window.Click("txtDay_KeyPress", letter);
                Assert.True(letter.Handled);
                // Setting Text runs the boxes' change handlers: a leading zero ("03") or a third
                // digit ("012") is refused and the box emptied; between them the two entries raise
                // the length message once and the leading-zero message twice.
                window.Type("txtDay", "03");
                window.Type("txtTimeOut", "012");
                Assert.Equal("", window.Get<TextBox>("txtDay").Text + window.Get<TextBox>("txtTimeOut").Text);
                window.Type("txtDay", "3");
                window.Get<ComboBox>("cbxDayTime").Text = "02:00";
                window.Type("txtTimeOut", "48");
                // The saved day plan joins day count and time as "3-02:00", with isdayandweek 0
                // marking day mode and the time-out stored as typed.
                window.Click("btnSavePlan_Click");
                Assert.Equal(new[] { "0", "3-02:00", "48" }, new[] {
                    Host.Xml("ScheduledTask", "isdayandweek"), Host.Xml("ScheduledTask", "dayTime"), Host.Xml("ScheduledTask", "timeOut") });

                // Weekly plan: from the default days 3 and 4, unchecking 4 and checking 0 leaves
                // two days; checking 5 as a third is undone with the two-day message, so the
                // checked indices stay 0 and 3 and are saved as "0,3" with mode 1.
                window.Get<RadioButton>("rdbWeek").Checked = true;
                week.SetItemChecked(4, false);
                week.SetItemChecked(0, true);
                week.SetItemChecked(5, true);
                week.SelectedIndex = 5;
                Assert.Equal(new[] { 0, 3 }, week.CheckedIndices.Cast<int>());
                window.Click("btnSavePlan_Click");
            });
            Assert.Equal(new[] { "请填写天数", "只允许输入2位数字", "第一个数字不能为0", "第一个数字不能为0", "计划任务保存成功",
                "一周内只允许选择2天", "计划任务保存成功" }, w.Messages);
            Assert.Equal(new[] { "1", "0,3", "03:00" }, new[] {
                Host.Xml("ScheduledTask", "isdayandweek"), Host.Xml("ScheduledTask", "weekDay"), Host.Xml("ScheduledTask", "weekTime") });
        }

        /// <summary>
        /// Saving mail settings without a recipient is refused; with one and the alert box ticked,
        /// isStart is stored as 1.
        /// </summary>
        [Fact]
        public void SaveMailSettingsAndTheAlertSwitch()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                window.Type("txtmailLogin", "backup@example.com");
                window.Type("txtMailPwd", "pw");
                window.Type("txtStmp", "127.0.0.1");
                window.Click("btnSaveEmallSetting_Click");
                window.Type("txtToPath", "admin@example.com");
                window.Get<CheckBox>("cbxStartEmail").Checked = true;
                window.Click("btnSaveEmallSetting_Click");
                Assert.Equal("1", Host.Xml("emailInfo", "isStart"));
                // Unticking the box and running its click handler writes isStart 0 at once, with
                // no save button and no message, as the two-message list after Run shows.
                window.Get<CheckBox>("cbxStartEmail").Checked = false;
                window.Click("cbxStartEmail_Click");
            });
            Assert.Equal(new[] { "收信地址不能为空", "邮件保存成功" }, w.Messages);
            Assert.Equal(new[] { "backup@example.com", "pw", "127.0.0.1", "admin@example.com", "0" }, new[] {
                Host.Xml("emailInfo", "emailAccount"), Host.Xml("emailInfo", "emailPwd"), Host.Xml("emailInfo", "emailStmp"),
                Host.Xml("emailInfo", "emailToPath"), Host.Xml("emailInfo", "isStart") });
        }

        [Fact]
        public void TestMailReachesTheServerAndFailsOnAWrongAddress()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                window.Type("txtmailLogin", "backup@example.com");
                window.Type("txtMailPwd", "pw");
                window.Type("txtStmp", "127.0.0.1");
                window.Type("txtToPath", "admin@example.com");
                window.Click("btntestemall_Click");
                window.Type("txtStmp", "127.0.0.2");
                window.Click("btntestemall_Click");
            });
            Assert.Equal(new[] { "测试邮件发送成功，请进入邮箱查看", "测试邮件发送失败，请检查填写的邮箱配置是否正确" }, w.Messages);
            Assert.True(Host.WaitFor(() => Host.Mails().Contains("测试邮件发送成功")));
        }

        /// <summary>
        /// The task button verifies the settings first: the defaults written at startup fail that
        /// check, and nothing is started.
        /// </summary>
        [Fact]
        public void TaskButtonStartsAndStopsTheService()
        {
            Host.Reset();
            Window w = Window.Run(window =>
            {
                Button task = window.Get<Button>("btnTaskStartOrClose");
                window.Click("btnTaskStartOrClose_Click");
                Host.ValidSettings();
                // Registered without its program, the service cannot start.
                File.WriteAllText(Host.Dir + "services/HostBackupService", "");
                // With valid settings but a registration naming no program, the start fails and
                // the button keeps its enable caption.
                window.Click("btnTaskStartOrClose_Click");
                Assert.Equal("启用任务", task.Text);
                // With the program path restored the start succeeds: the caption flips to the stop
                // text, the service runs, and its own Info log records the start.
                File.WriteAllText(Host.Dir + "services/HostBackupService", Host.Dir + "HostBackupService.exe");
                window.Click("btnTaskStartOrClose_Click");
                Assert.Equal("关闭任务", task.Text);
                Assert.Equal(ServiceControllerStatus.Running, Host.Service.Status);
                Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("任务服务启动")));
                // The fourth click stops the service and flips the caption back.
                window.Click("btnTaskStartOrClose_Click");
                Assert.Equal("启用任务", task.Text);
            });
            Assert.Equal(new[] { "校验配置失败，请检查当前配置或查看日志", "任务启动失败", "任务启动成功", "任务关闭成功" }, w.Messages);
            Assert.Equal(ServiceControllerStatus.Stopped, Host.Service.Status);
            // Stopping records the retry for tomorrow at the planned hour.
            Assert.Equal("1", Host.Xml("ExceptionTask", "isErr"));
            // ValidSettings plans 03:00, so the recorded time is tomorrow's date plus three hours.
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(3), Convert.ToDateTime(Host.Xml("ExceptionTask", "ExecuteTime")));
        }

        /// <summary>
        /// A file named Info where the Info log folder belongs makes the info write fail, and the
        /// failure is written, naming IOException, as the single file under the Error folder.
        /// </summary>
        [Fact]
        public void AnInfoLogThatCannotBeWrittenIsRecordedInTheErrorLog()
        {
            // The client's log joins logs straight onto BaseDirectory, which has no trailing separator here.
            string logs = AppDomain.CurrentDomain.BaseDirectory + "logs";
            // The logs folder is rebuilt empty so only this test's error file can be found.
            if (Directory.Exists(logs))
            {
                Directory.Delete(logs, true);
            }
            Directory.CreateDirectory(logs);
            File.WriteAllText(logs + "/Info", "");
            // Logging is switched on through the static isWriteLog flag before the call.
            HostBackupClient.log.isWriteLog = true;
            HostBackupClient.log.WriteInfoLog("启用服务安装");
            Assert.Contains("IOException", File.ReadAllText(Directory.GetFiles(logs + "/Error").Single()));
        }

        /// <summary>
        /// Sync now is refused until the task runs; once it does, each click has the service run a
        /// backup, and completions are counted in the Info log.
        /// </summary>
        [Fact]
        public void SyncNowMirrorsTheFoldersThroughTheRunningService()
        {
            Host.Reset();
            Host.ValidSettings();
            Window w = Window.Run(window =>
            {
                window.Click("btnFastexe_Click");
                window.Click("btnTaskStartOrClose_Click");
                window.Click("btnFastexe_Click");
                Assert.True(Host.WaitFor(() => Host.Logs("Info").Contains("备份完成,等待下次备份\n")));
                // The first backup copies docs/a.txt to the share.
                Assert.True(File.Exists(Host.Share + "/docs/a.txt"));
                // Deleting the source file and syncing again removes the copy too, so the backup
                // mirrors; the count is 2 because the Info log keeps both runs.
                File.Delete(Host.Dir + "src/docs/a.txt");
                window.Click("btnFastexe_Click");
                Assert.True(Host.WaitFor(() => Regex.Matches(Host.Logs("Info"), "备份完成,等待下次备份\n").Count == 2));
                Assert.False(File.Exists(Host.Share + "/docs/a.txt"));
                // After each backup the share connection is gone and no retry is pending.
                Assert.Equal("", Host.Connections());
                Assert.Equal("0", Host.Xml("ExceptionTask", "isErr"));
            });
            Assert.Equal(new[] { "请先启用任务", "任务启动成功", "任务启用成功", "任务启用成功" }, w.Messages);
            // After Run the photos are copied, no retry time is stored, and, since ValidSettings
            // turns mail alerts on, a completion mail arrives.
            Assert.True(File.Exists(Host.Share + "/photos/b.txt"));
            Assert.Equal("", Host.Xml("ExceptionTask", "ExecuteTime"));
            Assert.True(Host.WaitFor(() => Host.Mails().Contains("备份完成,等待下次备份")));
        }
    }
}
