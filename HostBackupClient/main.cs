/*
 * Reads and writes one XML settings file and controls one Windows service named HostBackupService.
 * On load, createXml makes sure config.xml exists under C:\ProgramData and sets _XmlPath, and
 * getsetting copies its values into the controls. Each save handler then loads the file with
 * XmlDocument, changes attributes and saves it back; most of them also raise the immediate and
 * ExecuteTask flags. Share credentials are checked by feeding "net use" commands to a hidden
 * cmd.exe (ExecuteByCmd, IsOkCmdNetUse). The start/stop button runs verifySetting and
 * getXmlUserSetting, then installs the service through InstallUtil or starts and stops it through
 * ServiceController, and its caption records the result. Every method that touches the file needs
 * createXml to have set _XmlPath first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using System.ServiceProcess;
using System.Threading;
namespace HostBackupClient
{
    public partial class main : Form
    { 
        /// <summary>
        /// The form only builds its controls here; the config is read later, when the Load event
        /// reaches main_Load.
        /// </summary>
        public main()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Full path of config.xml, set only by createXml. It stays empty until then, so every
        /// XmlDocument.Load, Save and XmlTextReader in this class depends on main_Load running
        /// createXml first.
        /// </summary>
        private string _XmlPath = string.Empty;
        /// <summary>
        /// Lock object taken only by getsetting, so it only keeps two getsetting calls from filling
        /// the controls at the same time.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// Shared buffer that ExecuteByCmd and Cmd fill by ref with the stderr text of the last
        /// command. Each call overwrites it, so a check right after a call sees that call's output.
        /// </summary>
        private string errmsg = string.Empty;
        /// <summary>
        /// 加载配置文件到界面上 
        /// </summary>
        private void main_Load(object sender, EventArgs e)
        {
            //创建配置文件
            createXml();
            //获取配置并且加载到客户端界面上
            getsetting();
            //获取服务状态  
            if(ISWindowsServiceInstalled())
            {
                //获取服务状态
                if (getServiceState())
                {
                    //在安装并且运行的情况
                    //设置按钮状态 
                    btnTaskStartOrClose.Text = "关闭任务"; 
                }
                else
                {
                //在安装没有运行的情况
                    btnTaskStartOrClose.Text = "启用任务"; 
            
                }
            }
            else
            {
                //没有安装的情况
                btnTaskStartOrClose.Text = "启用任务";
            }

        }

        /// <summary>
        /// 添加备份文件路径
        /// </summary>
        private void btnAddPath_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the list as it is. The chosen folder is added without
            // checking for duplicates; btnSavePath later keeps only entries that still exist as
            // directories.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择文件路径";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                // The item text is the full folder path, and btnSavePath reads it back through
                // Items[i].Text.
                ListViewItem item = new ListViewItem(foldPath);
                lsvBackPath.Items.Add(item);
            }
        }

        /// <summary>
        /// No code runs on closing, so unsaved edits on the form are not written to config.xml and
        /// the service keeps whatever state it has.
        /// </summary>
        private void main_FormClosing(object sender, FormClosingEventArgs e)
        {
             
             
        }
        /// <summary>
        /// 还原目录
        /// </summary>
        private void btnBackdir_Click(object sender, EventArgs e)
        {
            // Trimmed checks: an entry made only of spaces counts as empty here, because the same
            // trimmed values build the path and the net use command below.
            if (string.IsNullOrEmpty(txtipPath.Text.Trim()))
            {
                MessageBox.Show("参数配置地址不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserName.Text.Trim()))
            {
                MessageBox.Show("参数配置用户名不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserPwd.Text.Trim()))
            {
                MessageBox.Show("参数配置密码不能为空");
                return;
            }
            string dir = string.Format(@"\\{0}\{1}\SoldetiaRecovery", txtipPath.Text.Trim(), txtuserName.Text.Trim());
            try
            {
                // When net use already lists a connection to this exact restore path with status
                // OK, the folder is opened at once and no new connection is made.
                if (IsOkCmdNetUse(txtipPath.Text.Trim(), txtuserName.Text.Trim(),true))
                {            
                    // Starting a UNC folder path hands it to the shell, which opens it in
                    // Explorer.
                    Process.Start(dir); 
                }
                else
                {
                    string strCmdText = string.Format("net use {0} /user:{1}\\{2} {3} ", EscapeCmdArg(dir), EscapeCmdArg(txtipPath.Text.Trim()), EscapeCmdArg(txtuserName.Text.Trim()), EscapeCmdArg(txtuserPwd.Text.Trim()));

                    // Success means net use wrote nothing to stderr; ExecuteByCmd ignores the exit
                    // code.
                    if (ExecuteByCmd(strCmdText,ref errmsg))
                    {
                        Process.Start(dir);
                    }
                    // Only stderr text containing "55" gets this message. In this branch any other
                    // failure shows nothing, and the text stays in errmsg.
                    if (errmsg.Contains("55"))
                    {
                        MessageBox.Show("暂时无法找到还原目录，请稍后再试");
                       
                    }
                }
            }
            catch (Exception)
            {
                // Reached when IsOkCmdNetUse or a Process.Start above throws. The mount is tried
                // again, and this time other error text is shown as well.
                string strCmdText = string.Format("net use {0} /user:{1}\\{2} {3} ", EscapeCmdArg(dir), EscapeCmdArg(txtipPath.Text.Trim()), EscapeCmdArg(txtuserName.Text.Trim()), EscapeCmdArg(txtuserPwd.Text.Trim()));

                if (ExecuteByCmd(strCmdText, ref errmsg))
                {
                    Process.Start(dir);
                }
                if (errmsg.Contains("55"))
                {
                    MessageBox.Show("暂时无法找到还原目录，请稍后再试");
                    
                }
                else
                {
                    // errmsg was just overwritten by ExecuteByCmd, so a non-empty value here is
                    // this command's stderr.
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        MessageBox.Show("发生错误："+errmsg);
                    }
                }
            }
        }
        /// <summary>
        /// 测试连接
        /// </summary>
        private void btntestconnection_Click(object sender, EventArgs e)
        {
            // Untrimmed checks: an entry made only of spaces passes here but becomes an empty
            // segment in the trimmed path below.
            if (string.IsNullOrEmpty(txtipPath.Text))
            {
                MessageBox.Show("账号不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserName.Text))
            {
                MessageBox.Show("用户名不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserPwd.Text))
            {
                MessageBox.Show("密码不能为空");
                return;
            }
            string dir = string.Format(@"\\{0}\{1}", txtipPath.Text.Trim(), txtuserName.Text.Trim());
            // Any existing connection to the same path is deleted first so the following net use
            // really checks the typed credentials. The result is ignored and errmsg is overwritten
            // by the next call.
            ExecuteByCmd("net use " + EscapeCmdArg(dir) + " /del /Y", ref errmsg);  
            {
                // Same command as in getXmlUserSetting, but built from the values on the form, so
                // credentials can be tested before they are saved.
                string strCmdText = string.Format("net use {0} /user:{1}\\{2} {3}", EscapeCmdArg(dir), EscapeCmdArg(txtipPath.Text.Trim()), EscapeCmdArg(txtuserName.Text.Trim()), EscapeCmdArg(txtuserPwd.Text.Trim()));

                // ExecuteByCmd returns true only when net use printed nothing to stderr.
                if (ExecuteByCmd(strCmdText, ref errmsg))
                {
                    MessageBox.Show("测试连接成功");
                }
                else
                {
                    MessageBox.Show("测试连接失败");
                }

                // With isrestore false the search matches the share root. A connection left with
                // status OK by the test is deleted again, so the test does not leave a mapping
                // behind.
                if (IsOkCmdNetUse(txtipPath.Text.Trim(), txtuserName.Text.Trim(), false))
                {
                    ExecuteByCmd("net use " + EscapeCmdArg(dir) + " /del /Y", ref errmsg);
                }
            }
        }
        /// <summary>
        /// 保存参数配置
        /// </summary>
        private void btnsaveSetting_Click(object sender, EventArgs e)
        {
            // The three checks use untrimmed text, and the values are saved untrimmed; trimming
            // happens only when net use commands are built from them.
            if (string.IsNullOrEmpty(txtipPath.Text))
            {
                MessageBox.Show("账号不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserName.Text))
            {
                MessageBox.Show("用户名不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtuserPwd.Text))
            {
                MessageBox.Show("密码不能为空");
                return;
            }
            // With no XmlResolver, the document loads without resolving any external DTD or
            // entity.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {

                xmlDoc.Load(_XmlPath);
                // If the element is missing, SelectSingleNode returns null and the next line
                // throws. The attribute indexers likewise return null for attributes missing from
                // the createXml template, which ends in the catch below.
                XmlNode node = xmlDoc.SelectSingleNode("/Settings/UserSettings");
                XmlAttributeCollection attributes = node.Attributes;
                // The password is stored as the attribute text; getsetting and getXmlUserSetting
                // read it back from the same attribute.
                attributes["ipPath"].Value = txtipPath.Text;
                attributes["userName"].Value = txtuserName.Text;
                attributes["userPwd"].Value = txtuserPwd.Text;
                //立即执行一次备份
                XmlNode nodeTaskInfo = xmlDoc.SelectSingleNode("/Settings/immediate");
                // Sets the same immediate flag as btnFastexe, btnSavePath and btnSavePlan.
                XmlAttributeCollection attributeTask = nodeTaskInfo.Attributes;
                attributeTask["isExecute"].Value = "1";
                //标记点击的按钮 配置文件保存
                XmlNode ExecuteTaskNode = xmlDoc.SelectSingleNode("/Settings/ExecuteTask");
                XmlAttributeCollection ExecuteTaskAttributes = ExecuteTaskNode.Attributes;
                // Writes the same ExecuteTask isExecute and enforce pair as btnSavePath and
                // btnSavePlan.
                ExecuteTaskAttributes["isExecute"].Value = "1";
                ExecuteTaskAttributes["enforce"].Value = "1";
                xmlDoc.Save(_XmlPath);
                MessageBox.Show("保存成功"); 
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // After logging, the exception leaves the click handler and is not caught anywhere
                // in this class.
                throw ex;
            }
        }
        /// <summary>
        /// 创建配置文件
        /// </summary>
        public void createXml()
        {
            try
            {
                // Fixed folder on drive C:. CreateDirectory also creates any missing parent
                // folders.
                string path = @"C:\ProgramData\Soldetia";
                if (!Directory.Exists(path))
                { 
                    Directory.CreateDirectory(path);
                }
                string _filePath = Path.Combine(path, "config.xml");
                // An existing file is never rewritten, so saved settings survive restarts; a file
                // that lacks some elements is left as it is.
                if (!File.Exists(_filePath))
                {
                    // File.CreateText writes UTF-8, which matches the encoding declared in the
                    // header line below.
                    StreamWriter sw = File.CreateText(_filePath);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                    sb.AppendLine("<Settings>");

                    // Every credential attribute starts empty, so verifySetting fails until the
                    // user saves settings.
                    sb.AppendLine("<UserSettings ipPath=\"\" userName=\"\"  userPwd=\"\"></UserSettings>");
                    // Default plan is week mode (isdayandweek "1"). dayTime "2-12:00" is split on
                    // '-' by getsetting into an interval of 2 days and time 12:00. weekDay "3,4"
                    // holds ckbWeek indexes, where index 0 is Monday, so items 3 and 4 are ticked.
                    // timeOut 72 matches the designer default of txtTimeOut.
                    sb.AppendLine("<ScheduledTask isdayandweek=\"1\" dayTime=\"2-12:00\"   weekDay=\"3,4\" weekTime=\"03:00\"  timeOut=\"72\"></ScheduledTask>");
                    // An empty element has no text node, so getsetting leaves the list view
                    // unchanged while the saved list is empty.
                    sb.AppendLine("<backpathList></backpathList>");
                    // isStart "0" means alerts are off; getsetting ticks the box for any other
                    // value.
                    sb.AppendLine("<emailInfo emailAccount=\"\" emailPwd=\"\" emailStmp=\"\" emailToPath=\"\" isStart=\"0\" ></emailInfo>");
                    //立即执行一次任务
                    sb.AppendLine("<immediate isExecute=\"0\"></immediate>");
                    //标记点击的按钮 步骤--每次点击需要重新验证用户名和密码正确性
                    sb.AppendLine("<ExecuteTask isExecute=\"0\" enforce=\"0\"></ExecuteTask>");
                    //异常
                    sb.AppendLine("<ExceptionTask isErr=\"0\" ExecuteTime=\"\"></ExceptionTask >");
                    sb.AppendLine("</Settings>");
                    sw.Write(sb.ToString());
                    // Closing flushes the template to disk before getsetting opens the file.
                    sw.Close();
                }
                // Set in both cases, whether the file already existed or was just written.
                _XmlPath = _filePath;
            }
            catch (Exception ex)
            {
                // Errors are only logged. main_Load then goes on to getsetting with an empty
                // _XmlPath, and reading from it fails there.
                log.WriteErrLog(ex.ToString());
            }
        }

        /// <summary>
        /// 转义cmd命令中的特殊字符
        /// </summary>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        private static string EscapeCmdArg(string value)
        {
            // Null or empty input comes back unchanged, so an empty password adds no word to the
            // command.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                // A caret goes in front of each of ^ & | < > ( ) " %, the characters cmd.exe gives
                // special meaning. For example, p&ss%1 becomes p^&ss^%1 and a^b becomes a^^b.
                if ("^&|<>()\"%".IndexOf(ch) >= 0)
                {
                    sb.Append('^');
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }
 
        /// <summary>
        /// 通过cmd执行
        /// </summary>
        /// <param name="_exeStr">命令</param>
        /// <returns></returns>
        public static bool ExecuteByCmd(string _exeStr, ref string errmsg)
        {
            // Turns on log.isWriteLog before running, so the writes below are made with that flag
            // set.
            log.isWriteLog = true;
            bool flag = false;
            //流读取
            Process p = new Process();
            try
            {
                // cmd.exe runs as an interactive shell with its input redirected. The command
                // arrives as one stdin line, followed by "exit" so the shell quits after it.
                p.StartInfo.FileName = "cmd.exe";
                // cmd.exe only gets its own path as an argument; the command to run arrives on
                // stdin.
                p.StartInfo.Arguments = @"C:\Windows\System32\cmd.exe";
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.Verb = "RunAs";
                // Standard output is redirected here but never read by this method.
                p.Start();
                p.StandardInput.WriteLine(_exeStr);
                p.StandardInput.WriteLine("exit");
                // Polls in one-second steps until the shell has exited, and only then reads
                // stderr.
                while (!p.HasExited)
                {
                    p.WaitForExit(1000);
                }
                // Success is defined only as empty stderr. For example, a net use that fails
                // prints a system error to stderr, which makes the result false and is logged.
                string std = p.StandardError.ReadToEnd();
                p.StandardError.Close();
                if (string.IsNullOrEmpty(std))
                {
                    flag = true;
                }
                else
                {
                    log.WriteErrLog(std);
                }
                // errmsg gets the stderr text, which is empty on success, so callers can search
                // it; btnBackdir looks for "55".
                errmsg = std; 
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.ToString());
                // A failure to start or talk to the process is logged and thrown to the caller;
                // btnBackdir has a catch that handles this.
                throw ex;
            }
            finally
            {
                // Runs on every path, including the exception path, so the process handle is
                // released.
                p.Close();
                p.Dispose();
            }
            return flag;
        }
        /// <summary>
        /// 验证账号密码的合法性
        /// </summary>
        /// <param name="_Ip">地址</param>
        /// <param name="_uName">用户名</param>
        /// <param name="isrestore">是否为还原目录</param>
        /// <returns></returns>
        private static bool IsOkCmdNetUse(string _Ip, string _uName,bool isrestore)
        {
            string cmdText;
            // With isrestore true the search text is the restore folder path; otherwise it is the
            // share root.
            if (isrestore)
            {
                  cmdText = string.Format("net use | findstr /c:\"\\\\{0}\\{1}\\SoldetiaRecovery\"", _Ip.Replace("\"", string.Empty), _uName.Replace("\"", string.Empty));
            }
            else
            {
                  cmdText = string.Format("net use | findstr /c:\"\\\\{0}\\{1}\"", _Ip.Replace("\"", string.Empty), _uName.Replace("\"", string.Empty));
            }
           
            //流读取
            Process p = new Process();
            try
            {   
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = @"C:\Windows\System32\cmd.exe";
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.Verb = "RunAs";
                p.Start();
                // The whole pipeline goes to cmd.exe as one stdin line, so the pipe runs inside
                // that shell.
                p.StandardInput.WriteLine(cmdText);
                p.StandardInput.WriteLine("exit");
                //执行结果
                StreamReader reader = p.StandardOutput;  
                // The first line of output is read before the loop and is not tested.
                string line = reader.ReadLine();
                while (!reader.EndOfStream)
                {   
                    line = reader.ReadLine();
                    if (!string.IsNullOrEmpty(line) && line.Substring(0,2).ToLower().Contains("ok"))
                    { 
                        // Returning here skips the wait for exit, but the finally block still
                        // closes and disposes the process.
                        return true;   
                    }  
                }
                // Reached only when no OK line was found; the method waits for the shell to finish
                // and then returns false.
                while (!p.HasExited)
                {
                    p.WaitForExit(1000);
                } 
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                p.Close();
                p.Dispose();
            }
            return false;
        }

 		/// <summary>
		/// 发送邮件   
        /// </summary>
        /// <returns>是否发送成功</returns>
        public static bool sendmail(string mailUsername, string mailPwd, string stmpPath, string toPath, string emailTitle, string emailContent)
        {
            // SmtpClient keeps its default port 25, and EnableSsl is left at its default of false,
            // because neither is set here.
            try
            {
                //创建Smtp客户端。
                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();
                //通过网络发送邮件。  
                smtpClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                //设置邮件服务器名。
                smtpClient.Host = stmpPath;

                //发件箱的用户名和密码。  
                smtpClient.Credentials = new NetworkCredential(mailUsername, mailPwd);
                //第1个参数是发件人邮箱，第二个参数是收件人邮箱
                System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(mailUsername, toPath);
                //邮件标题
                message.Subject = emailTitle;
                //邮件内容
                message.Body = emailContent;
                //邮件内容编码   
                message.BodyEncoding = System.Text.Encoding.UTF8;
                //是否是HTML邮件
                message.IsBodyHtml = true;
                //邮件优先级  
                message.Priority = System.Net.Mail.MailPriority.Low;
                // Send failures are turned into false without logging. The outer catch handles
                // setup errors such as an empty or badly formed address rejected by the
                // MailMessage constructor; those are logged.
                try
                {
                    //开发发送邮件
                    smtpClient.Send(message);
                    // True only means the server accepted the message; delivery is not checked.
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 保存邮箱配置
        /// </summary>
        private void btnSaveEmallSetting_Click(object sender, EventArgs e)
        {
            // All four fields are required and are saved untrimmed.
            if (string.IsNullOrEmpty(txtmailLogin.Text))
            {
                MessageBox.Show("邮箱账号不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtMailPwd.Text))
            {
                MessageBox.Show("邮箱密码不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtStmp.Text))
            {
                MessageBox.Show("邮箱STMP服务不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtToPath.Text))
            {
                MessageBox.Show("收信地址不能为空");
                return;
            }
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.XmlResolver = null;
            try
            {
                // A file without emailInfo makes SelectSingleNode return null, and the next line
                // throws into the catch below.
                myXmlDocument.Load(_XmlPath);
                XmlNode emailInfoNode = myXmlDocument.SelectSingleNode("/Settings/emailInfo");
                XmlAttributeCollection emailInfoAttributes = emailInfoNode.Attributes;
                emailInfoAttributes["emailAccount"].Value = txtmailLogin.Text;
                emailInfoAttributes["emailPwd"].Value = txtMailPwd.Text;
                emailInfoAttributes["emailStmp"].Value = txtStmp.Text;
                emailInfoAttributes["emailToPath"].Value = txtToPath.Text;
                // Writes the same isStart attribute that cbxStartEmail_Click writes on every
                // click, so both stay in step.
                emailInfoAttributes["isStart"].Value = cbxStartEmail.Checked ? "1" : "0";
                myXmlDocument.Save(_XmlPath);
                MessageBox.Show("邮件保存成功");
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // Unlike the other save handlers, errors here are shown in a message box and not
                // rethrown.
                MessageBox.Show("发生错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 测试邮箱配置
        /// </summary>
        private void btntestemall_Click(object sender, EventArgs e)
        {

            // The test uses the values on the form, not the saved ones, so mail settings can be
            // tried before btnSaveEmallSetting is pressed.
            if (string.IsNullOrEmpty(txtmailLogin.Text))
            {
                MessageBox.Show("邮箱账号不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtMailPwd.Text))
            {
                MessageBox.Show("邮箱密码不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtStmp.Text))
            {
                MessageBox.Show("邮箱STMP服务不能为空");
                return;
            }
            if (string.IsNullOrEmpty(txtToPath.Text))
            {
                MessageBox.Show("收信地址不能为空");
                return;
            }
            //测试是否发送邮件成功
            if (sendmail(txtmailLogin.Text, txtMailPwd.Text, txtStmp.Text, txtToPath.Text, "测试邮件", "测试邮件发送成功"))
            {
                // The fixed title and body are sent as an HTML body in UTF-8.
                MessageBox.Show("测试邮件发送成功，请进入邮箱查看");
            }
            else
            {
                MessageBox.Show("测试邮件发送失败，请检查填写的邮箱配置是否正确");
            }
        }
        /// <summary>
        /// 校验用户配置是否合法
        /// </summary>
        /// <returns></returns>
        private bool verifySetting()
        {
            // Checks the saved file, not the form. It stops at the first problem and returns false
            // with a log entry. A section that is missing from the file is never visited and so
            // raises no error.
            XmlTextReader reader = new XmlTextReader(_XmlPath);
            reader.XmlResolver = null;
            try
            { 
                while (reader.Read())
                {
                    //对象用户密码
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "UserSettings")
                    {
                        // GetAttribute returns null for a missing attribute, and IsNullOrEmpty
                        // treats null and empty the same way.
                        string ipPath = reader.GetAttribute("ipPath");
                        if (string.IsNullOrEmpty(ipPath))
                        {
                            log.WriteErrLog("参数配置地址不能为空"); 
                            return false;
                        }
                        string userName = reader.GetAttribute("userName");
                        if (string.IsNullOrEmpty(userName))
                        {
                            log.WriteErrLog("参数配置用户名不能为空"); 
                            return false;
                        } 
                        string userPwd = reader.GetAttribute("userPwd");
                        if (string.IsNullOrEmpty(userPwd))
                        {
                            log.WriteErrLog("参数配置密码不能为空"); 
                            return false;
                        } 
                    } 
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ScheduledTask")
                    {
                        //获取任务Id
                        string isdayandweek = reader.GetAttribute("isdayandweek");
                        // A missing isdayandweek, dayTime or timeOut makes the Equals or Trim
                        // calls below throw; the catch turns that into false.
                        string dayTime = reader.GetAttribute("dayTime");
                        string weekDay = reader.GetAttribute("weekDay");
                        string weekTime = reader.GetAttribute("weekTime");
                        string timeOut = reader.GetAttribute("timeOut");
                        // "0" is day mode; any other value is treated as week mode.
                        if (isdayandweek.Equals("0"))
                        { 
                            // In day mode only a non-blank dayTime is required; its "days-time"
                            // form is not checked here.
                            if (string.IsNullOrEmpty(dayTime.Trim()))
                            {
                                log.WriteErrLog("计划任务相隔天数不能为空");
                                return false;
                            }  
                        }
                        else
                        {
                            // In week mode "3,4" splits into 2 parts and passes, "1,3,5" gives 3
                            // parts and fails, and an empty value fails.
                            if (string.IsNullOrEmpty(weekDay) || weekDay.Split(new char[] { ',' }).Length > 2)
                            {
                                log.WriteErrLog("一周只允许选中两天");
                                return false;
                            }
                            if (string.IsNullOrEmpty(weekTime))
                            {
                                log.WriteErrLog("选择的时间点不能为空");
                                return false;
                            } 
                        }

                        // Only non-blank is required; the number itself is not range-checked.
                        if (string.IsNullOrEmpty(timeOut.Trim()))
                        {
                            log.WriteErrLog("请选择超时时间");
                            return false;
                        }
                    }
                    //对其备份列表
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "backpathList")
                    {
                        // An empty or blank list has no folder left once empty entries go.
                        string[] paths = reader.ReadString().Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // "C:\a,C:\b" gives 2 entries. ReadString also moves the reader past the
                        // element's text.
                        if (paths.Length < 1)
                        {
                            log.WriteErrLog("备份列表不能为空");
                            return false;
                        }
                    }
                }
                // Reached when the whole file was read without a failed check.
                return true; 
            }
            catch (Exception ex)
            {
                // A missing file, bad XML or a missing attribute leads here and gives false
                // without throwing.
                log.WriteErrLog( ex.Message);
                return false;
            }
            finally
            {
                if (reader != null)
                {
                    // Closing the reader frees the file so later XmlDocument.Save calls can write
                    // to it.
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// 立即执行一次备份
        /// </summary>
        private void btnFastexe_Click(object sender, EventArgs e)
        {    
            // The button caption acts as the record of the service state. "启用任务" means the service
            // is not running, as set in main_Load.
            if (btnTaskStartOrClose.Text.Equals("启用任务"))
            {
                // The button caption says the service is stopped, so an immediate run is refused.
                MessageBox.Show("请先启用任务");
                return;
            }
            // Checks the saved config, so edits not yet saved on the form are not part of the
            // check.
            if (!verifySetting())
            {
                MessageBox.Show("校验配置失败，请检查当前配置或查看日志");
                return;
            }
            // Reconnects the share with the saved credentials; if net use fails, no flag is
            // written.
            if (!getXmlUserSetting())
            {
                MessageBox.Show("测试链接失败");
                return;
            }
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.XmlResolver = null;
            try
            {
                myXmlDocument.Load(_XmlPath);
                // Sets only immediate isExecute; unlike the save handlers, ExecuteTask is left
                // unchanged.
                XmlNode node = myXmlDocument.SelectSingleNode("/Settings/immediate");
                XmlAttributeCollection attributeTask = node.Attributes;
                attributeTask["isExecute"].Value = "1";
                myXmlDocument.Save(_XmlPath);
                MessageBox.Show("任务启用成功");
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // The exception propagates out of the click handler after logging.
                throw ex;
            }

        }
        /// <summary>
        /// 加载当前配置
        /// </summary>
        private void btncurrentSetting_Click(object sender, EventArgs e)
        {
            // Reloads the controls from the file, so any unsaved edits on the form are replaced.
            getsetting();
        }


        /// <summary>
        /// 获取当前配置
        /// </summary>
        private void getsetting()
        {
            lock (obj)
            {
                // The file is read forward only, and each element fills the controls as the reader
                // reaches it.
                XmlTextReader reader = new XmlTextReader(_XmlPath); 
                reader.XmlResolver = null;
                try
                {
                    while (reader.Read())
                    {
                        //获取用户名密码
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "UserSettings")
                        {
                            // If an attribute is missing, GetAttribute returns null and the text
                            // box ends up empty.
                            txtipPath.Text = reader.GetAttribute("ipPath");
                            txtuserName.Text = reader.GetAttribute("userName");
                            txtuserPwd.Text = reader.GetAttribute("userPwd");
                        }
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ScheduledTask")
                        {
                            //获取任务Id 
                            if (reader.GetAttribute("isdayandweek").Equals("0"))
                            {
                                // dayTime "2-12:00" gives txtDay "2" and cbxDayTime "12:00". A
                                // value without '-' has no index 1 and throws; that is logged and
                                // rethrown.
                                rdbDay.Checked = true;
                                txtDay.Text = reader.GetAttribute("dayTime").Split(new char[] { '-' })[0];
                                cbxDayTime.Text = reader.GetAttribute("dayTime").Split(new char[] { '-' })[1];
                            }
                            else
                            {
                                // Ticks set in the designer or by an earlier load would otherwise
                                // mix with the saved days.
                                rdbWeek.Checked = true;
                                // Days ticked on screen but not saved are cleared first.
                                for (int i = 0; i < ckbWeek.Items.Count; i++)
                                {
                                    ckbWeek.SetItemChecked(i, false);
                                }
                                foreach (string weekDay in reader.GetAttribute("weekDay").Split(new char[] { ',' }))
                                {
                                    // Each entry is an index into the seven items, Monday at 0. An
                                    // empty weekDay makes Convert.ToInt32("") throw.
                                    // SetItemChecked does not raise SelectedIndexChanged, so the
                                    // two-day limit in ckbWeek_SelectedIndexChanged does not apply
                                    // to loaded values.
                                    ckbWeek.SetItemChecked(Convert.ToInt32(weekDay), true);
                                }
                                cbxWeekTime.Text = reader.GetAttribute("weekTime");
                            }
                            // The timeout is read in both modes.
                            txtTimeOut.Text = reader.GetAttribute("timeOut");
                        }
                        //对其备份列表
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            // Any text node in the file lands here, not just the one in
                            // backpathList; the template holds text only there. For example,
                            // "C:\a,D:\b" becomes two rows. With an empty list there is no text
                            // node, and the old rows stay.
                            if (reader.Value != null)
                            {
                                lsvBackPath.Items.Clear();
                                // Each entry becomes its own row in the order it was saved.
                                for (int i = 0; i < reader.Value.Split(new char[] { ',' }).Length; i++)
                                { 
                                    ListViewItem item = new ListViewItem(reader.Value.Split(new char[] { ',' })[i]);
                                    lsvBackPath.Items.Add(item); 
                                }
                            }
                        }
                        //读取邮箱配置信息
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "emailInfo")
                        {
                            txtmailLogin.Text = reader.GetAttribute("emailAccount");
                            txtMailPwd.Text = reader.GetAttribute("emailPwd");
                            txtStmp.Text = reader.GetAttribute("emailStmp");
                            txtToPath.Text = reader.GetAttribute("emailToPath");
                            // Any value other than "0", including a missing attribute (null),
                            // ticks the box.
                            cbxStartEmail.Checked = reader.GetAttribute("isStart") != "0";
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.WriteErrLog(ex.Message);
                    // The bare throw keeps the original stack. When called from main_Load, the
                    // exception ends the Load handler.
                    throw;
                }
                finally
                {
                    if (reader != null)
                    {
                        // The reader is closed whether the loop ended or threw, so the file is
                        // freed for later saves.
                        reader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// 获取用户账号密码
        /// </summary>
        /// <returns></returns>
        private bool getXmlUserSetting()
        {
            // Reads the saved credentials and repeats the connection test from btntestconnection
            // with them. The result of net use for the first UserSettings element is returned.
            XmlTextReader reader = new XmlTextReader(_XmlPath); 
            reader.XmlResolver = null;
            try
            {
                while (reader.Read())
                {
                    //获取用户名密码
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "UserSettings")
                    {
                        string ipPath = reader.GetAttribute("ipPath");
                        string userName = reader.GetAttribute("userName");
                        string userPwd = reader.GetAttribute("userPwd");
                        // A missing ipPath or userName attribute makes Trim throw on null; the
                        // catch turns that into false.
                        string dir = string.Format(@"\\{0}\{1}", ipPath.Trim(), userName.Trim());
                        // Drops any existing connection so net use below checks the saved password
                        // again; this result is ignored.
                        ExecuteByCmd("net use " + EscapeCmdArg(dir) + " /del /Y", ref errmsg);
                        {
                            string strCmdText = string.Format("net use {0} /user:{1}\\{2} {3}", EscapeCmdArg(dir), EscapeCmdArg(ipPath.Trim()), EscapeCmdArg(userName.Trim()), EscapeCmdArg(userPwd.Trim()));

                            // True only when net use printed nothing to stderr. The connection
                            // made here is left open.
                            if (ExecuteByCmd(strCmdText, ref errmsg))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                return false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Reached only if the file has no UserSettings element; that returns true without
            // running net use.
            return true;
        }

        /// <summary>
        /// 删除选中目录
        /// </summary>
        private void btndelPath_Click(object sender, EventArgs e)
        {
            // Rows are removed only from the screen; config.xml changes only when btnSavePath is
            // pressed.
            if (lsvBackPath.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in lsvBackPath.SelectedItems)
                {
                    if (item.Selected)
                    { 
                        item.Remove();
                    }
                }
                // Redraws the list once after all selected rows are gone.
                lsvBackPath.Refresh();
            }
            else
            {
                MessageBox.Show("请选择路径");
            }
        }


        /// <summary>
        /// Uninstalls any existing copy of the service, waits a second, installs
        /// HostBackupService.exe from the application folder with InstallUtil, and starts it. The
        /// result only tells whether the service is registered afterwards.
        /// </summary>
        private bool InstallService()
        {
            
            log.WriteInfoLog("启用服务安装");
            // SystemDirectory such as C:\Windows\system32 gives its first three characters, "C:\",
            // the drive root.
            string systemDrive = Environment.SystemDirectory.Substring(0, 3);
            //安装工具的位置
            string InstallUtilPath = systemDrive + @"Windows\Microsoft.NET\Framework\v2.0.50727\InstallUtil.exe";
            //安装的服务
            string serviceExe = AppDomain.CurrentDomain.BaseDirectory + "HostBackupService.exe";

            try
            {
                // If InstallUtil is not at this path, both the uninstall and the install steps are
                // skipped, and the result depends only on whether the service was already
                // registered.
                if (File.Exists(InstallUtilPath))
                {
                    log.WriteInfoLog("卸载服务中");
                    // Success of the uninstall is logged only; a failed uninstall does not stop
                    // the install step.
                    if (Cmd("/u "+serviceExe, ref errmsg) && string.IsNullOrEmpty(errmsg))
                    {
                        log.WriteInfoLog("卸载服务成功");
                    }
                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);   
            }
            // Gives the system a second between the uninstall and the install.
            System.Threading.Thread.Sleep(1000);
            try
            {
                if (File.Exists(InstallUtilPath))
                {
                    log.WriteInfoLog("服务安装中");
                    // The install counts as done only when Cmd returns true and errmsg is empty;
                    // either way the method goes on to the start step.
                    bool installed = Cmd(serviceExe, ref errmsg);
                    if (string.IsNullOrEmpty(errmsg)&& installed)
                    {
                        log.WriteInfoLog("安装服务成功");
                    }
                    else
                    {
                        log.WriteInfoLog("安装服务失败Msg:" + errmsg);
                    }
                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
            }
            try
            {
                // The service is started after installing. OpenOrCloseService logs its own errors,
                // so this method tells only whether the service is installed now.
                OpenOrCloseService(true);
                // The return value only says whether a service named HostBackupService now exists;
                // whether it is running is checked by the callers.
                return ISWindowsServiceInstalled();
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Runs InstallUtil directly, not through cmd.exe, with the given argument text. As with
        /// ExecuteByCmd, success means empty stderr, and the text is copied to errmsg.
        /// </summary>
        private static bool Cmd(string cmd, ref string errmsg)
        {
            log.isWriteLog = true;
            bool flag = false;
            //流读取
            Process p = new Process();
            try
            {
                // The same path as the InstallUtilPath that InstallService checks with File.Exists,
                // on the system drive.
                p.StartInfo.FileName = Environment.SystemDirectory.Substring(0, 3) + @"Windows\Microsoft.NET\Framework\v2.0.50727\InstallUtil.exe ";
                // Every space becomes quote-space-quote; for example "/u X" becomes /u" "X.
                p.StartInfo.Arguments = cmd.Replace(" ", "\" \"");
                p.StartInfo.Verb = "RunAs";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // AutoFlush makes sure the "exit" line is written right away, not kept in the
                // buffer.
                p.StandardInput.AutoFlush = true;
                p.StandardInput.WriteLine("exit");
                while (!p.HasExited)
                {
                    p.WaitForExit(1000);
                }
                // stderr is read only after the process has exited.
                string std = p.StandardError.ReadToEnd();
                p.StandardError.Close();
                if (string.IsNullOrEmpty(std))
                {
                    flag = true;
                }
                else
                {
                    log.WriteErrLog(std);
                }
                errmsg = std;
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.ToString());
                // Startup failures are logged and thrown; InstallService catches them and logs
                // them again.
                throw ex;
            }
            finally
            {
                p.Close();
                p.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// 检查服务状态
        /// </summary>
        private void CheckServerState(string ServiceName)
        {
            //获取服务组
            ServiceController[] serviceList = ServiceController.GetServices();
            //标识指定服务名字是否正在运行
            bool isRunning = false;
            // Compares service names without regard to case. A service that is not installed goes
            // to InstallService; an installed one that is not running is started if it is Stopped
            // or StopPending.
            bool isInstallService = false;
            for (int i = 0; i < serviceList.Length; i++)
            {
                if (serviceList[i].ServiceName.ToUpper().Equals(ServiceName.ToUpper()))
                {
                    //标识指定的服务已安装
                    isInstallService = true;
                    if (serviceList[i].Status == ServiceControllerStatus.Running)
                    {
                        //标识指定的服务正在运行
                        isRunning = true;
                        // The loop stops only at a running match; a match that is not running
                        // keeps the loop going.
                        break;
                    }
                }
            }
            //检查服务状态
            if (!isInstallService)
            {
                // InstallService also starts the service, so this branch ends either way.
                if (InstallService())
                {
                    return;
                }
            }
            else
            {
                if (isRunning)
                {
                    return;
                }
                //如果启动失败...
                try
                {
                    log.WriteInfoLog("服务启动中");
                    // The controller is opened by the fixed name, whatever ServiceName was passed
                    // in.
                    ServiceController sc = new ServiceController("HostBackupService");
                    if (sc != null && (sc.Status.Equals(ServiceControllerStatus.Stopped) || sc.Status.Equals(ServiceControllerStatus.StopPending)))
                    {
                        sc.Start();
                    }
                    // Refresh updates the cached Status but does not wait for the service to reach
                    // Running.
                    sc.Refresh();
                }
                catch (Exception ex)
                {
                    log.WriteErrLog("服务启动失败" + ex.Message);
                }
            }
        }
        /// <summary> 
        /// 获取服务的当前状态
        /// </summary>
        /// <returns></returns>
        private bool getServiceState()
        {
            // Running and StartPending give true. Stopped, Paused, any other pending state, and a
            // service that is not found give false.
            bool flag = false;
            //获取服务组
            ServiceController[] serviceList = ServiceController.GetServices();
            for (int i = 0; i < serviceList.Length; i++)
            {
                // Compares names without regard to case, while ISWindowsServiceInstalled compares
                // them exactly.
                if (serviceList[i].ServiceName.ToUpper().Equals("HostBackupService".ToUpper()))
                {
                    //获取此服务是否已经安装成功 
                    if (serviceList[i].Status == ServiceControllerStatus.Running)
                    {   //标识指定的服务正在运行
                        flag = true;
                    }
                    else if (serviceList[i].Status == ServiceControllerStatus.StartPending)
                    {
                        flag = true;
                    }
                    else if (serviceList[i].Status == ServiceControllerStatus.Stopped)
                    {
                        flag = false;
                    }
                    else if (serviceList[i].Status == ServiceControllerStatus.Paused)
                    {
                        flag = false;
                    }
                    // Only the first matching service is checked.
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// 判断服务是否存在
        /// </summary>
        /// <returns></returns>
        private static bool ISWindowsServiceInstalled()
        {
            // Exact, case-sensitive name compare over the full list of services.
            bool isInstallService = false;
            //获取服务组
            ServiceController[] serviceList = ServiceController.GetServices();
            //查找指定名字的服务
            foreach (ServiceController sc in serviceList)
            {
                // The loop keeps going after a match, but the result is the same.
                if (sc.ServiceName == "HostBackupService")
                {
                    isInstallService = true;
                }
            }
            return isInstallService;
        }
        /// <summary>
        /// 打开或者关闭服务
        /// </summary>
        /// <param name="isOpenOrClose">true为打开 false为关闭</param>
        private static void OpenOrCloseService(bool isOpenOrClose)
        {
            try
            {

                // Starts, resumes or stops the service only from the matching state; any other
                // state, such as a pending one, gets no action.
                if (ISWindowsServiceInstalled())
                {
                    //操作指定的系统服务
                    using (ServiceController control = new ServiceController("HostBackupService"))
                    {
                        //如果服务处于运行状态且isOpenOrClose为false 
                        if (control.Status == ServiceControllerStatus.Running && !isOpenOrClose)
                        {
                            // Stop only sends the request. Refresh updates Status but does not
                            // wait, so a check right after this sees StopPending, which
                            // getServiceState reports as false.
                            control.Stop();
                            control.Refresh();
                        }
                        //如果服务处于停止状态且isOpenOrClose为true
                        else if (control.Status == ServiceControllerStatus.Stopped && isOpenOrClose)
                        {
                            // After Start, the service is usually StartPending, which
                            // getServiceState already counts as running.
                            control.Start();
                            control.Refresh();
                        }
                        //如果服务处于暂停状态且isOpenOrClose为true
                        else if (control.Status == ServiceControllerStatus.Paused && isOpenOrClose)
                        {
                            // A paused service is resumed, not restarted.
                            control.Continue();
                            control.Refresh();
                        }
                    }
                }
                else
                {
                    // Only logged; callers learn the outcome by calling getServiceState.
                    log.WriteInfoLog("服务不存在无法对其进行操作");
                }
            }
            catch (Exception ex)
            {
                // Errors from the ServiceController calls are logged and swallowed; callers check
                // the state afterwards.
                log.WriteErrLog(ex.Message);
            }
        }

        /// <summary>
        /// 查看日志
        /// </summary>
        private void btnLookLog_Click(object sender, EventArgs e)
        {
            // Opens the logs folder under the application folder in Explorer; Process.Start throws
            // if that folder does not exist.
            string path = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(path + "logs");
        }
        /// <summary>
        /// 关于版本
        /// </summary>
        private void btnAbout_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks this form until the About window closes.
            About about = new About();
            about.ShowDialog();
        }
        /// <summary>
        /// 启动报警页面
        /// </summary>
        private void cbxStartEmail_Click(object sender, EventArgs e)
        {
            // By the time Click fires, the CheckBox has already flipped Checked, so the new state
            // is written at once, without the Save button.
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.XmlResolver = null;
            try
            {
                myXmlDocument.Load(_XmlPath);
                XmlNode emailInfoNode = myXmlDocument.SelectSingleNode("/Settings/emailInfo");
                XmlAttributeCollection emailInfoAttributes = emailInfoNode.Attributes;
                emailInfoAttributes["isStart"].Value = cbxStartEmail.Checked ? "1" : "0";
                myXmlDocument.Save(_XmlPath);
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // The exception propagates out of the click handler after logging.
                throw ex;
            }
        }
        /// <summary>
        /// 帮助中心
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the fixed help page in the handler registered for its scheme, normally the
            // default browser.
            Process.Start(@"http://www.Soldetia.example/service/cjwt/idc/jishu/1206.html");
        }
        /// <summary>
        /// 只允许输入数字
        /// </summary>
        private void txtTimeOut_KeyPress(object sender, KeyPressEventArgs e)
        {
            //只允许输入数字和退格键
            if (!((e.KeyChar == '\b') ||
                (e.KeyChar >= '0' && e.KeyChar <= '9')))
            {
                // Only digits and backspace pass; every other key is swallowed. With MaxLength 3
                // from the designer, typed values stay within 999.
                e.Handled = true;
                MessageBox.Show("只允许输入3位数字");
            }
        }
        /// <summary>
        /// 验证不允许以0开头
        /// </summary>
        private void txtDay_TextChanged(object sender, EventArgs e)
        {
            //不允许以0开头
            if (!string.IsNullOrEmpty(txtDay.Text)
                && txtDay.Text.Trim().Substring(0, 1).Equals("0"))
            {

                // A leading 0 clears the box; for example "05" becomes empty. Clearing raises
                // TextChanged again, but the empty text passes. Together with the KeyPress filter
                // and MaxLength 2, the interval stays within 1 to 99.
                MessageBox.Show("第一个数字不能为0");
                txtDay.Text = string.Empty;
            }
        }
        /// <summary>
        /// 验证不允许以0开头
        /// </summary>
        private void txtTimeOut_TextChanged(object sender, EventArgs e)
        {
            //不允许以0开头
            if (!string.IsNullOrEmpty(txtTimeOut.Text)
                && txtTimeOut.Text.Trim().Substring(0, 1).Equals("0"))
            {

                // Same rule for the timeout, which keeps typed values within 1 to 999 hours.
                MessageBox.Show("第一个数字不能为0");
                txtTimeOut.Text = string.Empty;
            }
        }
        /// <summary>
        /// 只允许输入数字
        /// </summary>
        private void txtDay_KeyPress(object sender, KeyPressEventArgs e)
        {
            //只允许输入数字和退格键
            if (!((e.KeyChar == '\b') ||
                (e.KeyChar >= '0' && e.KeyChar <= '9')))
            {
                // Digits and backspace only; MaxLength 2 limits the interval to two digits.
                e.Handled = true;
                MessageBox.Show("只允许输入2位数字");
            }
        }
        /// <summary>
        /// 保存路径
        /// </summary>
        private void btnSavePath_Click(object sender, EventArgs e)
        {
            // An empty list is refused before the file is opened.
            if (lsvBackPath.Items.Count < 1)
            {
                MessageBox.Show("备份列表不能为空");
                return;
            }

            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.XmlResolver = null;
            try
            {
                myXmlDocument.Load(_XmlPath);
                //设置保存路径
                string path = string.Empty;
                int count = lsvBackPath.Items.Count;
                for (int i = 0; i < count; i++)
                {
                    // Only folders that exist now are saved, and missing ones are dropped without
                    // a message. For example, C:\a, D:\gone and E:\b with D:\gone missing gives
                    // "C:\a,E:\b". If none exist, an empty list is saved.
                    if (Directory.Exists(lsvBackPath.Items[i].Text))
                    {
                        path += lsvBackPath.Items[i].Text + ",";
                    }
                }
                //备份路径
                myXmlDocument.SelectSingleNode("/Settings/backpathList").InnerText = path.TrimEnd(new char[] { ',' });
                //立即执行一次备份
                XmlNode node = myXmlDocument.SelectSingleNode("/Settings/immediate");
                XmlAttributeCollection attributeTask = node.Attributes;
                // Raises the immediate flag, the same as the other save handlers.
                attributeTask["isExecute"].Value = "1";
                //标记点击的按钮 配置文件保存
                XmlNode ExecuteTaskNode = myXmlDocument.SelectSingleNode("/Settings/ExecuteTask");
                XmlAttributeCollection ExecuteTaskAttributes = ExecuteTaskNode.Attributes;
                ExecuteTaskAttributes["isExecute"].Value = "1";
                // Same ExecuteTask isExecute and enforce pair as btnsaveSetting and btnSavePlan.
                ExecuteTaskAttributes["enforce"].Value = "1";
                //保存
                myXmlDocument.Save(_XmlPath);
                MessageBox.Show("备份路径保存成功"); 
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // The exception propagates out of the click handler after logging.
                throw ex;
            }
        }
        /// <summary>
        /// 保存备份计划
        /// </summary>
        private void btnSavePlan_Click(object sender, EventArgs e)
        {
            // Only the fields of the chosen mode are checked; the other mode's saved values stay
            // in the file.
            if (rdbDay.Checked)
            {
                if (string.IsNullOrEmpty(txtDay.Text))
                {
                    MessageBox.Show("请填写天数");
                    return; 
                }
                if (string.IsNullOrEmpty(cbxDayTime.Text))
                {
                    MessageBox.Show("请选择时间点");
                    return; 
                }
            }
            if (rdbWeek.Checked)
            {
                // At least one day must be ticked; ckbWeek_SelectedIndexChanged keeps the number
                // at two or fewer.
                if (ckbWeek.CheckedItems.Count < 1)
                {
                    MessageBox.Show("请选择周并且一周内只允许选择2天");
                    return; 
                }
                if (string.IsNullOrEmpty(cbxWeekTime.Text))
                {
                    MessageBox.Show("请选择时间点");
                    return; 
                }
            }
            // Required in both modes; the KeyPress and TextChanged handlers keep it numeric
            // without a leading zero.
            if (string.IsNullOrEmpty(txtTimeOut.Text.Trim()))
            {
                MessageBox.Show("请选择超时时间");
                return; 
            }
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.XmlResolver = null;
            try
            {
                myXmlDocument.Load(_XmlPath);
                XmlNode ScheduledTaskNode = myXmlDocument.SelectSingleNode("/Settings/ScheduledTask");
                XmlAttributeCollection ScheduledTaskAttributes = ScheduledTaskNode.Attributes;
                if (rdbDay.Checked)
                {
                    ScheduledTaskAttributes["isdayandweek"].Value = "0";
                    // Written as days-time, e.g. "3-02:00", which getsetting splits again on '-'.
                    ScheduledTaskAttributes["dayTime"].Value = txtDay.Text + "-" + cbxDayTime.Text;
                }
                else
                {
                    ScheduledTaskAttributes["isdayandweek"].Value = "1";
                    string weekday = string.Empty;
                    for (int i = 0; i < ckbWeek.Items.Count; i++)
                    {
                        //CheckedItems可以获取所有选中的CheckBox  
                        if (ckbWeek.GetItemChecked(i))
                        {
                            // Stores item indexes, not names; ticking Tuesday and Friday gives
                            // "1,4".
                            weekday += i + ",";
                        }
                    }
                    // The trailing comma is cut off, so "1,4," is saved as "1,4".
                    ScheduledTaskAttributes["weekDay"].Value = weekday.TrimEnd(new char[] { ',' });
                    ScheduledTaskAttributes["weekTime"].Value = cbxWeekTime.Text;
                }
                // The timeout is saved in both modes.
                ScheduledTaskAttributes["timeOut"].Value = txtTimeOut.Text;

                //立即执行一次备份
                XmlNode node = myXmlDocument.SelectSingleNode("/Settings/immediate");
                XmlAttributeCollection attributeTask = node.Attributes;
                // Same immediate flag as in the other save handlers.
                attributeTask["isExecute"].Value = "1";
                //标记点击的按钮 配置文件保存
                XmlNode ExecuteTaskNode = myXmlDocument.SelectSingleNode("/Settings/ExecuteTask");
                XmlAttributeCollection ExecuteTaskAttributes = ExecuteTaskNode.Attributes;
                ExecuteTaskAttributes["isExecute"].Value = "1";
                // Same ExecuteTask pair as in btnsaveSetting and btnSavePath.
                ExecuteTaskAttributes["enforce"].Value = "1";
                myXmlDocument.Save(_XmlPath);
                // The message appears only after the file was saved without error.
                MessageBox.Show("计划任务保存成功");
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                throw ex;
            }
        }

        private void ckbWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With CheckOnClick, one click both selects and ticks an item, so SelectedIndex is the
            // item just ticked. A third tick is undone at once, leaving the two earlier days.
            if (ckbWeek.CheckedItems.Count > 2)
            {
                MessageBox.Show("一周内只允许选择2天");
                // Unticks only the item just clicked, so the earlier two days stay ticked.
                ckbWeek.SetItemChecked(ckbWeek.SelectedIndex, false);
            }
        }

        private void btnTaskStartOrClose_Click(object sender, EventArgs e)
        {

            // The saved config must pass even when stopping, so the service cannot be stopped from
            // here while the file fails verifySetting.
            if (!verifySetting())
            {
                MessageBox.Show("校验配置失败，请检查当前配置或查看日志");
                return;
            }
            // The caption set by main_Load or by this handler decides whether to start or stop.
            if (btnTaskStartOrClose.Text.Equals("启用任务"))
            {
                // Starting requires that net use with the saved credentials succeeds; otherwise
                // nothing else is tried.
                if (!getXmlUserSetting())
                {
                    MessageBox.Show("测试链接失败");
                }
                else
                {
                    if (ISWindowsServiceInstalled())
                    {
                        // If the service is already running or starting, nothing happens: no
                        // message, and the caption is not changed.
                        if (!getServiceState())
                        {
                            // OpenOrCloseService only logs a failure, so the state check below is
                            // what shows the result.
                            OpenOrCloseService(true);
                            // OpenOrCloseService only logs a failure: the service's state tells.
                            if (getServiceState())
                            {
                                MessageBox.Show("任务启动成功");
                                btnTaskStartOrClose.Text = "关闭任务"; 
                            }
                            else
                            {
                                MessageBox.Show("任务启动失败");
                            }
                        }
                    }
                    else
                    {
                        // InstallService also tries to start the service, so the state is checked
                        // right after it.
                        if (InstallService())
                        {
                            if (getServiceState())
                            {
                                MessageBox.Show("安装成功，启动成功");
                                btnTaskStartOrClose.Text = "关闭任务";  
                            }
                            else
                            {
                                MessageBox.Show("安装成功，启动失败"); 
                            }
                        }
                        else
                        {
                            // The service is still not registered, so the caption stays as it is.
                            MessageBox.Show("安装失败");
                        }
                    }
                }
            }
            else if (btnTaskStartOrClose.Text.Equals("关闭任务"))
            {
                // Stop only sends the request; the service is then usually StopPending, which
                // getServiceState reports as false, so success is shown as soon as the stop is
                // accepted.
                OpenOrCloseService(false);
                if (getServiceState())
                {
                    MessageBox.Show("任务关闭失败");
                    return;
                }
                // Once the caption shows the service as stopped, btnFastexe refuses immediate
                // runs.
                btnTaskStartOrClose.Text = "启用任务";
                MessageBox.Show("任务关闭成功");
            }
        }
    }
}
