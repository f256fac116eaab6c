/*
 * Prepares one shared machine for all tests. Host's static constructor sets up the working folder,
 * the environment for programs found on the prepended PATH, the service registration and a local
 * SMTP server. Its helpers reset that state, write valid settings, edit the settings XML and read
 * connections, logs and mail. Window runs the client form on its own STA thread and answers the
 * dialogs it opens from a timer. All tests share one folder, one service and port 25, so the
 * assembly attribute turns parallel runs off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using HostBackupClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HostBackup.Tests
{
    /// <summary>
    /// The folder that client and service share, set up as stubs/run-client sets up the client's
    /// folder: the tests' output folder, which holds HostBackupService.exe and HostBackupHelp.dll too.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Trimmed and re-terminated with one slash, so Dir + name forms a path whether or not
        /// BaseDirectory ended in a separator.
        /// </summary>
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        public static readonly string Smb = Dir + "smb";
        public static readonly string Share = Path.Combine(Smb, "127.0.0.1", "acct");
        /// <summary>
        /// Backslashes are ordinary file-name characters here, so this is config.xml inside a
        /// folder, under Dir, whose whole name is the backslashed prefix.
        /// </summary>
        public static readonly string Settings = Dir + @"C:\ProgramData\Soldetia/config.xml";
        public static readonly string Mail = Dir + "mail";
        /// <summary>
        /// Controls the service registered as HostBackupService.
        /// </summary>
        public static readonly ServiceController Service = new ServiceController("HostBackupService");

        static Host()
        {
            // The stubs folder sits four levels above the output folder; putting it first on PATH
            // makes its programs win for every process started later.
            string stubs = Path.GetFullPath(Dir + "../../../../stubs");
            // Relative paths, such as the ln arguments below, resolve inside Dir.
            Environment.CurrentDirectory = Dir;
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            // SMB_ROOT and SCM_ROOT are inherited by started processes and give the folders for
            // shares and service registrations.
            Environment.SetEnvironmentVariable("SMB_ROOT", Smb);
            Environment.SetEnvironmentVariable("SCM_ROOT", Dir + "services");
            // Links the all-backslash spelling of the settings path to the file Settings names, so
            // code writing the path with backslashes reaches the same file.
            Process.Start("ln", @"-sfn 'C:\ProgramData\Soldetia/config.xml' 'C:\ProgramData\Soldetia\config.xml'").WaitForExit();
            Directory.CreateDirectory(Dir + "services");
            // The registration file holds the service program's path; tests overwrite it to make a
            // start fail or succeed.
            File.WriteAllText(Dir + "services/HostBackupService", Dir + "HostBackupService.exe");
            // A server already on port 25 would take the tests' mails, so the run stops instead.
            if (Listening())
            {
                throw new InvalidOperationException("127.0.0.1:25 is taken: the tests start their own mail server there");
            }
            // aiosmtpd stores each received mail as a file in the Mail mailbox, whose new
            // subfolder Mails reads.
            Process smtp = Process.Start("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + Mail);
            // On unload or exit the service is stopped and the mail server killed, so neither
            // outlives the run.
            EventHandler end = (s, e) =>
            {
                Service.Stop();
                if (!smtp.HasExited)
                {
                    smtp.Kill();
                }
            };
            AppDomain.CurrentDomain.DomainUnload += end;
            AppDomain.CurrentDomain.ProcessExit += end;
            // The constructor returns once the server accepts connections, or after WaitFor's 30
            // seconds.
            WaitFor(Listening);
        }

        private static bool Listening()
        {
            try
            {
                new System.Net.Sockets.TcpClient("127.0.0.1", 25).Close();
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// A new machine: no service running, no settings file, no logs and one share account
        /// 127.0.0.1\acct with the password "secret" and no connection.
        /// </summary>
        public static void Reset()
        {
            // Stopping first keeps a running service from writing into folders being deleted.
            Service.Stop();
            foreach (string dir in new[] { Smb, Dir + "logs", Dir + "src" }.Where(Directory.Exists))
            {
                Directory.Delete(dir, true);
            }
            // File.Delete does not throw for a missing file, so a run that starts with no settings
            // file works too.
            File.Delete(Settings);
            // Mail files are removed but the mailbox folder is kept for the running server.
            if (Directory.Exists(Mail + "/new"))
            {
                Array.ForEach(Directory.GetFiles(Mail + "/new"), File.Delete);
            }
            Directory.CreateDirectory(Share);
            File.WriteAllText(Share + ".password", "secret");
        }

        /// <summary>A settings file that passes verifySetting: account, weekly plan and two source folders.</summary>
        public static void ValidSettings(string weekDay = "3,4")
        {
            // Two source folders with one file each, which backups copy to docs/a.txt and
            // photos/b.txt on the share.
            Directory.CreateDirectory(Dir + "src/docs");
            Directory.CreateDirectory(Dir + "src/photos");
            File.WriteAllText(Dir + "src/docs/a.txt", "a");
            File.WriteAllText(Dir + "src/photos/b.txt", "b");
            Directory.CreateDirectory(Path.GetDirectoryName(Settings));
            // Weekly mode with weekTime 03:00 and time-out 72, a day plan "2-12:00" for tests that
            // switch modes, mail alerts on, and all run flags 0, so nothing runs until a test
            // raises one.
            File.WriteAllText(Settings, "<?xml version=\"1.0\" encoding=\"utf-8\" ?><Settings>"
                + "<UserSettings ipPath=\"127.0.0.1\" userName=\"acct\" userPwd=\"secret\"></UserSettings>"
                + "<ScheduledTask isdayandweek=\"1\" dayTime=\"2-12:00\" weekDay=\"" + weekDay + "\" weekTime=\"03:00\" timeOut=\"72\"></ScheduledTask>"
                + "<backpathList>" + Dir + "src/docs," + Dir + "src/photos</backpathList>"
                + "<emailInfo emailAccount=\"backup@example.com\" emailPwd=\"pw\" emailStmp=\"127.0.0.1\" emailToPath=\"admin@example.com\" isStart=\"1\"></emailInfo>"
                + "<immediate isExecute=\"0\"></immediate><ExecuteTask isExecute=\"0\" enforce=\"0\"></ExecuteTask>"
                + "<ExceptionTask isErr=\"0\" ExecuteTime=\"\"></ExceptionTask></Settings>");
        }

        private static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(File.ReadAllText(Settings));
            return doc;
        }

        /// <summary>
        /// A null attribute reads the element's text, as for backpathList's comma-separated
        /// folders; a missing attribute reads as the empty string.
        /// </summary>
        public static string Xml(string node, string attribute)
        {
            XmlDocument doc = Load();
            XmlElement element = (XmlElement)doc.SelectSingleNode("/Settings/" + node);
            return attribute == null ? element.InnerText : element.GetAttribute(attribute);
        }

        /// <summary>
        /// Rewrites the whole file after one change; with a null attribute the element's text is
        /// replaced.
        /// </summary>
        public static void SetXml(string node, string attribute, string value)
        {
            XmlDocument doc = Load();
            XmlElement element = (XmlElement)doc.SelectSingleNode("/Settings/" + node);
            if (attribute == null)
            {
                element.InnerText = value;
            }
            else
            {
                element.SetAttribute(attribute, value);
            }
            File.WriteAllText(Settings, doc.OuterXml);
        }

        public static string Connections()
        {
            // Reads Smb/connections, one line per connection, or the empty string when that file
            // is absent.
            return File.Exists(Smb + "/connections") ? File.ReadAllText(Smb + "/connections") : "";
        }

        public static string Logs(string kind)
        {
            string dir = Dir + "logs/" + kind;
            // All files under logs/kind joined together, or the empty string when that log folder
            // does not exist.
            return Directory.Exists(dir) ? string.Concat(Directory.GetFiles(dir).Select(File.ReadAllText).ToArray()) : "";
        }

        /// <summary>The mails received so far, each as subject and decoded body.</summary>
        public static string Mails()
        {
            string dir = Mail + "/new";
            if (!Directory.Exists(dir))
            {
                return "";
            }
            return string.Concat(Directory.GetFiles(dir).Select(f =>
            {
                string text = File.ReadAllText(f);
                // Headers end at the first blank line; the rest is tried as base64 UTF-8 and, when
                // it decodes, appended to the raw text so searches match the decoded body;
                // otherwise only the raw text is returned.
                string body = text.Substring(text.IndexOf("\n\n") + 2).Trim();
                try { return text + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body)); }
                catch (FormatException) { return text; }
            }).ToArray());
        }

        /// <summary>Waits, a bounded time, until the condition holds.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            // Checks every 100 ms, up to seconds × 10 times (300 checks for the default 30), then
            // returns the condition's final value.
            for (int i = 0; i < seconds * 10 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }
    }

    /// <summary>
    /// The client's window, run on a thread of its own: message boxes and other dialogs it opens are
    /// answered and recorded in Messages.
    /// </summary>
    public class Window
    {
        /// <summary>
        /// The client's main form, set on the window's thread once constructed.
        /// </summary>
        public main Form;
        public List<string> Messages = new List<string>();
        /// <summary>Other dialogs, as their caption and their controls' texts.</summary>
        public List<string> Dialogs = new List<string>();
        /// <summary>What answers a dialog other than a message box; by default it is closed.</summary>
        public Action<Form> OnDialog = dialog => dialog.Close();

        public static Window Run(Action<Window> steps)
        {
            Window window = new Window();
            Exception error = null;
            // WinForms needs an STA thread with its own message queue, and the whole test body
            // runs on it.
            Thread thread = new Thread(() =>
            {
                // Nothing calls Application.Run, so ticks arrive only while a modal dialog pumps
                // messages, which is when Answer has something to close.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => window.Answer();
                timer.Start();
                try
                {
                    window.Form = new main();
                    window.Form.Show();
                    steps(window);
                }
                catch (Exception ex)
                {
                    // The exception is carried back and rethrown on the test thread, wrapped with
                    // the same message.
                    error = ex;
                }
                finally
                {
                    timer.Stop();
                    // Disposed so the next Run gets a fresh form; the null check covers a
                    // constructor that threw.
                    window.Form?.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
            return window;
        }

        private void Answer()
        {
            // A snapshot of the open forms other than the main one, since closing a form changes
            // OpenForms.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
            {
                // Only message-box forms have the private msgbox_text field: their text is
                // recorded and the box closed, while other dialogs are recorded and handed to
                // OnDialog.
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(dialog));
                    dialog.Close();
                }
                else
                {
                    Dialogs.Add(dialog.Text + ":" + string.Join("|", dialog.Controls.Cast<Control>().Select(c => c.Text).ToArray()));
                    OnDialog(dialog);
                }
            }
        }

        public T Get<T>(string field)
        {
            // Reads a private control field of main by its designer name.
            return (T)typeof(main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Type(string textBox, string text)
        {
            // Setting Text raises the box's change handlers just as typing would.
            Get<TextBox>(textBox).Text = text;
        }

        /// <summary>Runs the form's own handler, as the designer wires it to its control.</summary>
        public void Click(string handler, EventArgs args = null)
        {
            try
            {
                // The form is passed as sender, and without args the handler gets EventArgs.Empty;
                // the inner exception is rethrown so tests see the handler's own exception.
                typeof(main).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Form, args ?? EventArgs.Empty });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
