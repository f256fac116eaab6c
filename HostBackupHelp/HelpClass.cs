/*
 * Runs a polling backup service that reads its settings from an XML config file, maps a network
 * share with net use, and mirrors each listed folder onto it with robocopy run through a hidden
 * cmd.exe. A 5-second poll timer checks config flags for an immediate run or for arming a 1-second
 * schedule timer. That schedule timer starts backFile at a daily, weekly or recorded retry time.
 * backFile maps the share and starts the first folder, and each '>exit' echo from the current
 * shell starts the next folder until the list ends. A timeout timer and a share-probe timer can
 * abort the job, unmap the share, send mail and, for the probe, record a next-day retry; config
 * reads and writes share one static lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml;

namespace HostBackupHelp
{
    /// <summary>
    /// Holds one backup job at a time in instance state. _sm holds the settings loaded for the last
    /// run, _backRow the folder now copying and _cmd the shell whose echoes count. _carryMsg,
    /// errnum and TimeOutMillisecond hold the abort state, which the timers and the output handler
    /// read and set from thread-pool threads.
    /// </summary>
    public class HelpClass
    {

        #region 字段属性
        /// <summary>
        /// 同步对象
        /// </summary>
        private static object obj = new object();
        /// <summary>
        /// 创建一个设置模板
        /// </summary>
        private SettingsModel _sm = new SettingsModel();
        /// <summary>
        /// 执行过的任务对应的下标
        /// </summary>
        private int _tid { get; set; }
        /// <summary>
        /// 挂载disk 对应的路径 
        /// </summary>
        private string _sharePath { get; set; }
        /// <summary>
        /// 执行错误信息
        /// </summary>
        private string errmsg = string.Empty;
        /// <summary>
        /// 用于检测备份的任务是时候备份完成。0代表正常。1超时。2尝试连接任务三次失败。
        /// </summary>
        private int _carryMsg { get; set; }
        /// <summary>
        /// 计数器
        /// </summary>
        private Stopwatch _sw = new Stopwatch();
        /// <summary>
        /// 标记下次计划的执行时间
        /// </summary>
        private DateTime _nextRunTime = new DateTime();
        /// <summary>
        /// 任务的执行时间
        /// </summary>
        private System.Timers.Timer _scheduleTimer;
        /// <summary>
        /// 备份任务超时时间，单位是毫秒
        /// </summary>
        private long TimeOutMillisecond { get; set; }
        /// <summary>
        /// 超时计时器
        /// </summary>
        private System.Timers.Timer _timeoutTr { get; set; }
        /// <summary>
        /// 尝试访问共享目录计时器
        /// </summary>
        private System.Timers.Timer _probeTimer { get; set; }
        /// <summary>
        /// 执行备份列表的下标
        /// </summary>
        private int _backRow { get; set; }
        /// <summary>
        /// 尝试连接共享的次数
        /// </summary>
        private int errnum { get; set; }
        /// <summary>
        /// 当前备份任务正在执行的cmd进程
        /// </summary>
        private Process _cmd { get; set; }
        #endregion


        #region XML内容
        /// <summary>
        /// Xml文件路径属性
        /// </summary>
        public string _XmlPath { get; set; }
        #endregion


        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public HelpClass()
        {
            // A missing file is made with its defaults, so _XmlPath is always recorded.
            log.isWriteLog = true;
            if (!File.Exists(@"C:\ProgramData\Soldetia\config.xml"))
            {
                log.WriteErrLog("没有找到配置文件");
                createXml();
            }
            else
            {
                // The path is fixed; in the other branch createXml sets _XmlPath itself after
                // writing the default file.
                _XmlPath = @"C:\ProgramData\Soldetia\config.xml";
            }
        }
        #endregion


        #region 启动任务计时器
        /// <summary>
        /// 开始任务
        /// </summary>
        public void taskStart()
        {            
            // Setting enforce to 1 makes the first poll tick arm the schedule timer, so a restart
            // resumes planned runs whenever ExecuteTask isExecute is 1.
            SetStrToXMl("ExecuteTask", "enforce", "1");
            log.WriteInfoLog("任务服务启动");
            // The poll timer runs every 5 seconds and is not stopped anywhere in this class; it
            // reads the file on each tick, so edits to the flags take effect within about 5
            // seconds.
            System.Timers.Timer pollTimer = new System.Timers.Timer();
            pollTimer.Interval = 5000;
            pollTimer.Elapsed += pollTimer_Elapsed;
            pollTimer.Start();  
        }
        #endregion


        #region 验证配置是否无误

        /// <summary>
        /// 验证配置是否无误
        /// </summary>
        /// <returns>返回验证结果</returns>
        private bool verifySetting()
        {
            // Holds the shared lock so this read does not overlap a rewrite by SetStrToXMl from
            // another timer thread.
            lock (obj)
            {
                XmlTextReader reader = new XmlTextReader(_XmlPath);
                try
                {
                    // Scans every node and checks each section as it passes; the first failing
                    // rule logs its reason and returns false.
                    while (reader.Read())
                    {
                        //UserSettings节点属性，ipPath、userName、userPwd不能为空。
                        #region UserSettings
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "UserSettings")
                        {
                            if (string.IsNullOrEmpty(reader.GetAttribute("ipPath")))
                            {
                                log.WriteErrLog("参数配置地址不能为空"); return false;
                            }                       
                            if (string.IsNullOrEmpty(reader.GetAttribute("userName")))
                            {
                                log.WriteErrLog("参数配置用户名不能为空"); return false;
                            }                          
                            if (string.IsNullOrEmpty(reader.GetAttribute("userPwd")))
                            {
                                log.WriteErrLog("参数配置密码不能为空"); return false;
                            }                     
                        } 
                        #endregion

                        //ScheduledTask节点属性，isdayandweek要么为0，要么为1。
                        #region ScheduledTask
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ScheduledTask")
                        {
                            // A missing attribute gives null, so the Equals or Trim calls below
                            // throw and the catch turns that into false.
                            string isdayandweek = reader.GetAttribute("isdayandweek");
                            string dayTime = reader.GetAttribute("dayTime");
                            string weekDay = reader.GetAttribute("weekDay");
                            string weekTime = reader.GetAttribute("weekTime");
                            string timeOut = reader.GetAttribute("timeOut");
                            // Any value other than "0", including "1", is checked as a weekly
                            // schedule.
                            if (isdayandweek.Equals("0"))
                            {
                                if (string.IsNullOrEmpty(dayTime.Trim()))
                                {
                                    log.WriteErrLog("计划任务相隔天数不能为空");
                                    return false;
                                }                      
                            }
                            else
                            {
                                // A weekly schedule allows at most two days.
                                if (string.IsNullOrEmpty(weekDay) || weekDay.Split(new char[] { ',' }).Length>2)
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
                            // The timeout is required in both modes, but only its presence is
                            // checked here; backFile converts it to a number later.
                            if(string.IsNullOrEmpty(timeOut.Trim()))
                            {
                                log.WriteErrLog("请选择超时时间");
                                return false;
                            }
                        }
                        #endregion


                        //backpathList节点属性多个目录 
                        #region backpathList
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "backpathList")
                        {
                            // An empty or blank list has no folder left once empty entries go.
                            string[] dlist = reader.ReadString().Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                            // For example " , , " trims to ", ," and splits to nothing, so it is
                            // rejected, while "C:\a,,C:\b" leaves two folders.
                            if (dlist.Length<1)
                            {
                                log.WriteErrLog("备份列表不能为空");
                                return false;
                            }
                        } 
                        #endregion
                    }
                    // A file that lacks one of the checked sections is not rejected, because each
                    // rule runs only when its element is met.
                    return true;
                }
                catch (Exception ex)
                {
                    // Malformed XML, a missing file or a null attribute all end here and count as
                    // a failed check.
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
            }
        }
        #endregion
        /// <summary>
        /// Runs every 5 seconds on a thread-pool thread. Each flag is a 0/1 attribute read fresh
        /// from the file, and the two blocks are independent, so one tick can both start an
        /// immediate run and re-arm the schedule.
        /// </summary>
        private void pollTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            #region 立即执行  通过修改本地配置文件改变isExecute节点的属性（0或者1）控制
            if (GetXmlToByStr("immediate", "isExecute"))
            { 
                // The flag is reset after verification whether it passes or fails, so a bad config
                // is reported once rather than every 5 seconds.
                if (verifySetting())
                {
                    //将配置文件的一些属性读到模板中
                    _sm = GetXmlToModel();
                    //把立即执行的属性结点变更为0
                    SetStrToXMl("immediate", "isExecute", "0");
                    //执行备份操作
                    backFile();
                }
                else
                {
                    log.WriteErrLog("验证失败");
                    SetStrToXMl("immediate", "isExecute", "0");
                }
            }
            #endregion
            #region 任务计划执行 通过修改本地配置文件改变ExecuteTask节点的属性（0或者1）控制
            // Both isExecute and enforce must be 1; enforce works as a one-shot request to re-read
            // the schedule, set by taskStart and reset below.
            if(GetXmlToByStr("ExecuteTask", "isExecute")&&GetXmlToByStr("ExecuteTask","enforce"))
            {
                if (verifySetting())
                {
                    //将配置文件的一些属性读到模板中
                    _sm = GetXmlToModel();
                    // dayTime has the form days-hour, as in the default "2-12:00". Splitting on
                    // '-' gives "2" and "12:00", and removing ":00" leaves "12", so the first run
                    // is today's midnight plus 2 days and 12 hours. This parse runs in weekly mode
                    // too, so dayTime must stay parseable even when unused.
                    _nextRunTime = DateTime.Today.AddDays(Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[0])).AddHours(Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[1].Replace(":00", "")));
                    // Every tick that has ExecuteTask enforce set replaces the one-second timer.
                    // Resetting enforce to 0 below makes this happen once per request.
                    if (_scheduleTimer != null)
                    {
                        _scheduleTimer.Close();
                        _scheduleTimer.Dispose();
                    }
                    _scheduleTimer = new System.Timers.Timer();
                    // Ticks every second, and the run checks use a window of 0 to 1 second so that
                    // a tick near the target starts the job.
                    _scheduleTimer.Interval = 1000;
                    _scheduleTimer.Elapsed += _scheduleTimer_Elapsed;
                    _scheduleTimer.Start();
                    SetStrToXMl("ExecuteTask", "enforce", "0");
                }
                else
                {
                    log.WriteErrLog("验证失败");
                    SetStrToXMl("ExecuteTask", "enforce", "0");
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs once a second while armed and does nothing unless ExecuteTask isExecute is still 1,
        /// so clearing that flag pauses scheduled and retry runs without disposing the timer. It
        /// tests three triggers in turn: the daily target, the weekly target, then the retry
        /// recorded in ExceptionTask.
        /// </summary>
        private void _scheduleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (GetXmlToByStr("ExecuteTask", "isExecute"))
            {
                DateTime now = DateTime.Now;
                // Positive while the target lies ahead; each trigger below fires only when this
                // falls between 0 and 1 second.
                TimeSpan untilNextRun = _nextRunTime - now;
                if (_sm.isdayandweek == 0)
                {
                    // With "2-12:00", a run at 12:00 moves _nextRunTime to two days after that day
                    // at 12:00, and the job then starts.
                    if (untilNextRun.TotalSeconds <= 1 && untilNextRun.TotalSeconds >= 0)
                    {
                        _nextRunTime = DateTime.Today.AddDays(Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[0])).AddHours(Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[1].Replace(":00", "")));
                        backFile();
                    }
                }
                else
                {
                    // weekDay values are treated as 0-based and compared against getDayToWeek,
                    // which runs Monday=1 to Sunday=7, so 0 means Monday. Each stored day, one or
                    // two, is compared.
                    if (_sm.weekDay.Split(new char[] { ',' }).Any(d => getDayToWeek(now) == Convert.ToInt32(d) + 1))
                    {
                        // weekTime "03:00" becomes "03", so the target is 03:00 today, checked
                        // only on a matching day; with the default "3,4" runs happen on Thursday
                        // and Friday at 03:00.
                        DateTime weekRunTime = DateTime.Today.AddHours(Convert.ToInt32(_sm.weekTime.Replace(":00", "")));
                        TimeSpan untilWeekRun = weekRunTime - DateTime.Now;
                        if (untilWeekRun.TotalSeconds <= 1 && untilWeekRun.TotalSeconds >= 0)
                        {
                            backFile();
                        }
                    }
                }
                // The retry time comes from ExceptionTask ExecuteTime when it is set, otherwise it
                // is tomorrow at the planned hour; it can fire only while isErr is "1".
                DateTime retryTime;
                if (string.IsNullOrEmpty(GetXmlContentByattr("ExceptionTask", "ExecuteTime")))
                {
                    int retryHour;
                    if (_sm.isdayandweek == 0)
                    {
                        // Daily plans take the hour after '-' in dayTime, so "2-12:00" gives 12.
                        retryHour = Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[1].Replace(":00", ""));
                    }
                    else
                    {
                        retryHour = Convert.ToInt32(_sm.weekTime.Replace(":00", ""));
                    }
                    // The fallback is recomputed on each tick from DateTime.Today, so it moves
                    // forward with the date.
                    retryTime = DateTime.Today.AddDays(1).AddHours(retryHour);
                }
                else
                {
                    // Parsed with the current culture. It reads the same format written by
                    // retryTime.ToString() in closeRobocopyToXml and in the probe.
                    retryTime = Convert.ToDateTime(GetXmlContentByattr("ExceptionTask", "ExecuteTime"));
                }
                TimeSpan untilRetry = retryTime - DateTime.Now;
                // isErr "1" is written by closeRobocopyToXml and by the probe abort; the
                // completion path in CmdProcess_OutputDataReceived writes "0" and clears
                // ExecuteTime.
                if (GetXmlContentByattr("ExceptionTask", "isErr") == "1")
                {
                    // A fired retry calls backFile, which restarts the whole folder list from the
                    // first entry; isErr stays "1" until a later job completes.
                    if (untilRetry.TotalSeconds <= 1 && untilRetry.TotalSeconds >= 0)
                    {
                        backFile();
                    }
                }
            }
        }

    /// <summary>
    /// 关闭共享连接的
    /// </summary>
    private void closeRobocopy()
        {
            // Kills every process named Robocopy on the machine, not only those this class
            // started, before the share connection is checked.
            Process[] process = Process.GetProcessesByName("Robocopy");
            for (int i = 0; i < process.Length; i++)
            {
                process[i].Kill();
            }
            if (string.IsNullOrEmpty(_sharePath))
            {
                _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
            }
            //这段时间如果有磁盘共享还没有删除，这里就把磁盘共享一起删除了。
            if (IsOkCmdNetUse(_sharePath))
            {                       
                // The connection is deleted only when net use lists it with status OK, and /Y
                // answers the confirmation prompt.
                if(ExecuteByCmd("net use " + _sharePath + " /del /Y", ref errmsg))
                {
                    log.WriteInfoLog("已关闭磁盘共享");
                }
                else
                {
                    log.WriteInfoLog("关闭磁盘共享失败"+ errmsg);

                }
            }
        }
        /// <summary>
        /// 关闭进程 记录在配置文件的时间
        /// </summary>
        public void closeRobocopyToXml()
        {
            //获取路径
            if (string.IsNullOrEmpty(_sharePath))
            {
                _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
            }
            // Unlike closeRobocopy, this deletes the connection without first asking net use
            // whether it exists.
            log.WriteInfoLog("由于异常关闭服务，记录时间到配置文件中。");
            string cmdfileArg = "net use " + _sharePath + " /del /Y";
            // The result is not checked; errmsg keeps whatever stderr the delete produced.
            ExecuteByCmd(cmdfileArg, ref errmsg);
            Process[] process = Process.GetProcessesByName("Robocopy");
            for (int i = 0; i < process.Length; i++)
            {
                process[i].Kill();
            }
            //文件备份超时或者中间出错，下个计划那天执行
            _sm = GetXmlToModel();
            // Settings are reloaded from the file first, so the retry hour follows the current
            // config even if no job has run in this process.
            int retryHour;
            if (_sm.isdayandweek == 0)
            {
                retryHour = Convert.ToInt32(_sm.dayTime.Split(new char[] { '-' })[1].Replace(":00", ""));
            }
            else
            {
                retryHour = Convert.ToInt32(_sm.weekTime.Replace(":00", ""));
            }
            // With a daily plan of "2-12:00", a stop on any day records tomorrow at 12:00, and
            // isErr "1" then lets _scheduleTimer_Elapsed start backFile at that time.
            DateTime retryTime = DateTime.Today.AddDays(1).AddHours(retryHour);
            log.WriteInfoLog("服务关闭记录的时间" + retryTime.ToString());
            // ExecuteTime is written before isErr; both writes go through SetStrToXMl, which
            // reports failure only in the log.
            SetStrToXMl("ExceptionTask", "ExecuteTime", retryTime.ToString());
            SetStrToXMl("ExceptionTask", "isErr", "1");
        }



        /// <summary>
        ///  获取今天是星期几
        /// </summary>
        /// <param name="_dt">日期</param>
        /// <returns>1到7</returns>
        private int getDayToWeek(DateTime _dt)
        {
            int weekDay = 0;
            // Every DayOfWeek value is matched, so the initial 0 never comes back; Sunday, which
            // DayOfWeek numbers 0, becomes 7.
            switch (_dt.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    weekDay = 7;
                    break;
                case DayOfWeek.Monday:
                    weekDay = 1;
                    break;
                case DayOfWeek.Tuesday:
                    weekDay = 2;
                    break;
                case DayOfWeek.Wednesday:
                    weekDay = 3;
                    break;
                case DayOfWeek.Thursday:
                    weekDay = 4;
                    break;
                case DayOfWeek.Friday:
                    weekDay = 5;
                    break;
                case DayOfWeek.Saturday:
                    weekDay = 6;
                    break;
            }
            return weekDay;
        }

        /// <summary>
        /// Starts one backup job. It resets job state, clears any earlier share connection and
        /// robocopy, maps the share with the stored credentials, then arms the timeout and probe
        /// timers and starts robocopy for the first folder. Later folders are started from
        /// CmdProcess_OutputDataReceived.
        /// </summary>
        private void backFile()
        {
            // -1 matches no folder index, so the first '>exit' echo is free to start the second
            // folder.
            _tid = -1;
            try
            {              
                //初始化下标为0
                _backRow = 0;
                // An earlier job's timers end here, its abort flag (timeout or probe) is cleared and
                // the output of its shell no longer counts.
                if (_timeoutTr != null)
                {
                    _timeoutTr.Close();
                    _timeoutTr.Dispose();
                }
                if (_probeTimer != null)
                {
                    _probeTimer.Close();
                    _probeTimer.Dispose();
                }
                _carryMsg = 0;
                _cmd = null;
                //初始化超时时间                 
                TimeOutMillisecond = Convert.ToInt32(_sm.timeOut) * 60 * 60 * 1000;
                log.WriteInfoLog("-----------------------------" + DateTime.Now.ToString() + "---------------------------------");
                // Rebuilt here so that the mapping, the robocopy target and every later net use
                // /del name the share of the settings just loaded.
                _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
                // Runs before the new mapping, so an existing connection to the same path and any
                // running robocopy are removed first.
                closeRobocopy();
                log.WriteInfoLog("备份磁盘建立中,请等待");  
                //创建共享磁盘，用cmd命令来创建共享盘，可实现有账户共享
                string cmdfileArg = string.Format("net use {0} /user:\"{1}\\{2}\" \"{3}\" ", _sharePath, _sm.ipPath.Trim(), _sm.userName.Trim(), _sm.userPwd.Trim());
                if (ExecuteByCmd(cmdfileArg, ref errmsg))
                {
                    // The timeout timer ticks every second and counts TimeOutMillisecond down,
                    // while the probe timer ticks every minute; both are created only once the
                    // share is mapped.
                    _timeoutTr = new System.Timers.Timer();
                    _timeoutTr.Interval = 1000;
                    _timeoutTr.Elapsed += _timeoutTr_Elapsed;
                    _timeoutTr.Start();
                    _probeTimer = new System.Timers.Timer();
                    _probeTimer.Interval = 60000;
                    _probeTimer.Elapsed += _probeTimer_Elapsed;
                    _probeTimer.Start();
                    // 1 is the probe's first attempt number; any value above 3 makes the probe
                    // handler do nothing.
                    errnum = 1;
                    log.WriteInfoLog("备份磁盘共享建立成功");
                    log.WriteInfoLog("文件备份开始");
                    // Index 0 exists because verifySetting rejected an empty list before _sm was
                    // loaded.
                    log.WriteInfoLog("执行第" + (_backRow + 1) + "个备份地址-" + _sm.backList[_backRow]);
                    string StartFileArg = string.Format("robocopy {0}  \"{1}\\{2}\"  /mir /R:3 /W:0",
                                                              "\"" + _sm.backList[_backRow] + "\"", _sharePath,
                                                              Path.GetFileNameWithoutExtension(_sm.backList[_backRow]));
                    //备份操作
                    log.WriteInfoLog(StartFileArg);
                    // Returns at once; the copy runs in the shell, and its output is handled by
                    // CmdProcess_OutputDataReceived.
                    RealAction(StartFileArg, true, ref errmsg);
                }
                else
                {
                    // On a mapping failure no timers are armed and no folder is copied; mail goes
                    // out first if enabled, then any half-made connection is deleted.
                    sendmailtostr("备份客户端邮件", "磁盘共享建立失败");
                    log.WriteInfoLog("磁盘共享建立失败,msg:" + errmsg);
                    if (string.IsNullOrEmpty(_sharePath))
                    {
                        _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
                    }
                    if (ExecuteByCmd("net use " + _sharePath + " /del /Y", ref errmsg))
                    {
                        // 4 puts the probe counter past its limit.
                        errnum = 4;
                        log.WriteInfoLog("已关闭磁盘共享");
                    }
                    else
                    {
                        log.WriteInfoLog("已关闭磁盘共享失败"+errmsg);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                // Errors are logged and then rethrown to the timer thread that called backFile.
                throw;
            }
        }

        /// <summary>
        /// 定时尝试写入共享目录，连续失败则终止任务。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _probeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Acts only while errnum is 1 to 3; completion, timeout and a deleted failed mapping
            // set it to 4 to silence this handler.
            if (errnum <= 3)
            {
                try
                {
                    log.WriteInfoLog("尝试第" + errnum + "次写入文件");
                    // Creating or overwriting test.txt at the share root checks that the mapped
                    // share still accepts writes; the file is left in place.
                    using (FileStream stream = new FileStream(_sharePath + "\\test.txt", FileMode.Create, FileAccess.Write))
                    {
                        StreamWriter writer = new StreamWriter(stream);
                        writer.WriteLine(" ");
                        writer.Close();
                    }

                    log.WriteInfoLog("尝试写入成功");
                    // A success resets the count, so only failures in a row lead to an abort.
                    errnum = 1;
                }
                catch (Exception)
                {
                    // Starting from 1, the first failure makes 2 and a second failure in a row
                    // makes 3, which aborts the job; with 60-second ticks that is about two
                    // minutes of failed writes.
                    errnum++;
                    try
                    {
                        if (errnum == 3)
                        {
                            // 2 stops CmdProcess_OutputDataReceived from starting further folders
                            // or reporting completion.
                            _carryMsg = 2;
                            if (_timeoutTr != null)
                            {
                                _timeoutTr.Close();
                                _timeoutTr.Dispose();
                            }
                            if (_probeTimer != null)
                            {
                                _probeTimer.Close();
                                _probeTimer.Dispose();
                            }
                            if (string.IsNullOrEmpty(_sharePath))
                            {
                                _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
                            }
                            if (ExecuteByCmd("net use " + _sharePath + " /del /Y", ref errmsg))
                            {
                                log.WriteInfoLog("尝试连接任务三次失败,已关闭磁盘共享");
                            }
                            Process[] process = Process.GetProcessesByName("Robocopy");
                            for (int j = 0; j < process.Length; j++)
                            {
                                process[j].Kill();
                            }

                            // The retry is set for tomorrow at the planned hour, of the day or the week plan.
                            DateTime retryTime = DateTime.Today.AddDays(1).AddHours(Convert.ToInt32(_sm.isdayandweek == 0 ? _sm.dayTime.Split(new char[] { '-' })[1].Replace(":00", "") : _sm.weekTime.Replace(":00", "")));
                            // Records the retry and sets isErr to "1", so _scheduleTimer_Elapsed
                            // restarts the whole job at that time.
                            SetStrToXMl("ExceptionTask", "ExecuteTime", retryTime.ToString());
                            SetStrToXMl("ExceptionTask", "isErr", "1");
                            sendmailtostr("备份客户端邮件", "尝试连接任务三次失败，已终止任务");
                            log.WriteInfoLog("尝试连接三次失败，已终止任务");
                        }

                    }
                    catch (Exception ex)
                    {
                        log.WriteErrLog(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 若超时后，关闭备份
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timeoutTr_Elapsed(object sender, ElapsedEventArgs e)
        {

            // backFile sets the budget to timeOut hours times 3,600,000 ms, so the default 72
            // gives 259,200,000. Each 1-second tick takes 1000 off it, which ends the job about 72
            // hours after mapping however many folders are done.
            TimeOutMillisecond -= 1000;
            //超时后关闭服务
            if (TimeOutMillisecond < 1000)
            {
                // 4 silences the probe handler for the rest of this job.
                errnum = 4;

                Process[] process = Process.GetProcessesByName("Robocopy");
                for (int j = 0; j < process.Length; j++)
                {
                    process[j].Kill();
                }
                if (_timeoutTr != null)
                {
                    _timeoutTr.Close();
                    _timeoutTr.Dispose();
                }
                if (_probeTimer != null)
                {
                    _probeTimer.Close();
                    _probeTimer.Dispose();
                }
                // 1 keeps the output handler from starting the next folder when the killed
                // robocopy's shell echoes exit.
                _carryMsg = 1;
                if (string.IsNullOrEmpty(_sharePath))
                {
                    _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
                }
                //关闭磁盘共享
                if (ExecuteByCmd("net use " + _sharePath + " /del /Y ", ref errmsg))
                {
                    log.WriteInfoLog("由于备份超时,已关闭磁盘共享");
                }
                // Unlike the probe abort, a timeout writes nothing to ExceptionTask, so the next
                // run is the next planned one.
                sendmailtostr("备份客户端邮件", "由于备份超时，已终止此次备份");
                log.WriteInfoLog("由于备份超时，已终止此次备份，等待下次备份");
            }
        }

        /// <summary>
        /// 执行cmd命令
        /// </summary>
        /// <param name="_exeStr">命令行参数</param>
        /// <param name="errmsg">传出错误信息</param>
        /// <returns></returns>
        private bool ExecuteByCmd(string _exeStr, ref string errmsg)
        {
            log.isWriteLog = true;
            bool flag = false;
            Process p = new Process();
            try
            {
                // cmd.exe is started with redirected streams, and the command and then "exit" are
                // typed into its stdin, so it runs that one command and ends.
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = @"C:\Windows\System32\cmd.exe";
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.Verb = "RunAs";
                p.Start();
                p.StandardInput.WriteLine(_exeStr);
                p.StandardInput.WriteLine("exit");
                // Polls once a second until the shell exits, with no overall time limit.
                while (!p.HasExited)
                {
                    p.WaitForExit(1000);
                }
                // Success is judged only by stderr being empty; the exit code is not read.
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
                // errmsg gets the stderr text either way, empty on success, and callers append it
                // to their log lines.
                errmsg = std;
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.ToString());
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
        /// 查找配置连接
        /// </summary>
        /// <param name="_Path">地址</param>
        /// <returns></returns>
        private static bool IsOkCmdNetUse(string _Path)
        {
            // Pipes the connection list through findstr so that only lines containing the path as
            // a literal string remain.
            string cmdfileArg = string.Format("net use | findstr /c:\"{0}\"", _Path);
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
                p.StandardInput.WriteLine(cmdfileArg);
                p.StandardInput.WriteLine("exit");
                StreamReader ss = p.StandardOutput;
                // The first line read is skipped, and only the lines after it are tested.
                string items = ss.ReadLine();
                while (!ss.EndOfStream)
                {
                    items = ss.ReadLine();
                    if (!string.IsNullOrEmpty(items) && items.Substring(0, 2).ToLower().Contains("ok"))
                    {
                        // Returning here skips the wait loop, but the finally block still closes
                        // the Process object.
                        return true;
                    }
                }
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
            // False when no later line starts with OK, including when the path is not listed at
            // all.
            return false;
        }
        /// <summary>
        /// 创建Xml
        /// </summary>
        private void createXml()
        {
            // The folder is created first, since File.CreateText does not create missing
            // directories.
            string _path = @"C:\ProgramData\Soldetia";
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            string Xmlpath = Path.Combine(_path, "config.xml");
            if (!File.Exists(Xmlpath))
            {
                // The default file uses a weekly schedule on days 3 and 4 at 03:00, a 72-hour
                // timeout and empty credentials, so it fails verifySetting until someone fills it
                // in. It has the nodes that the client and SetStrToXMl write to.
                StreamWriter sw = File.CreateText(Xmlpath);
                StringBuilder xmlCreate = new StringBuilder();
                xmlCreate.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                xmlCreate.AppendLine("<Settings>");
                xmlCreate.AppendLine("<UserSettings ipPath=\"\" userName=\"\"  userPwd=\"\"></UserSettings>");
                xmlCreate.AppendLine("<ScheduledTask isdayandweek=\"1\" dayTime=\"2-12:00\"   weekDay=\"3,4\" weekTime=\"03:00\"  timeOut=\"72\"></ScheduledTask>");
                xmlCreate.AppendLine("<backpathList></backpathList>");
                xmlCreate.AppendLine("<emailInfo emailAccount=\"\" emailPwd=\"\" emailStmp=\"\" emailToPath=\"\" isStart=\"0\" ></emailInfo>");
                xmlCreate.AppendLine("<immediate isExecute=\"0\"></immediate>");
                xmlCreate.AppendLine("<ExecuteTask isExecute=\"0\" enforce=\"0\"></ExecuteTask>");
                // ExceptionTask starts with isErr "0" and an empty ExecuteTime, which
                // _scheduleTimer_Elapsed reads as no pending retry.
                xmlCreate.AppendLine("<ExceptionTask isErr=\"0\" ExecuteTime=\"\"></ExceptionTask >");
                xmlCreate.AppendLine("</Settings>");
                sw.Write(xmlCreate.ToString());
                sw.Close();
            }
            // Set whether the file was just written or already existed.
            _XmlPath = Xmlpath;
        }

        /// <summary>
        ///发送邮件
        /// </summary>
        /// <param name="emailTitle">邮件标题</param>
        /// <param name="emailContent">邮件内容</param>
        /// <returns>成功或失败</returns>
        private bool sendmail(string emailTitle, string emailContent)
        {
            // Uses the shared lock, so sending mail waits on, and blocks, the config reads and
            // writes.
            lock (obj)
            {
                try
                {
                    // Host, sender, recipient and credentials all come from _sm's email fields;
                    // the body goes out as UTF-8 HTML with low priority.
                    SmtpClient smtp = new SmtpClient();
                    smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                    smtp.Host = _sm.emailStmp;
                    smtp.Credentials = new System.Net.NetworkCredential(_sm.emailAccount, _sm.emailPwd);
                    MailMessage msg = new MailMessage(_sm.emailAccount, _sm.emailToPath);
                    msg.Subject = emailTitle;
                    msg.Body = emailContent;
                    msg.BodyEncoding = System.Text.Encoding.UTF8;
                    msg.IsBodyHtml = true;
                    msg.Priority = MailPriority.Low;
                    // Any failure of Send returns false without logging; only failures while
                    // building the client or message reach the outer catch and the log.
                    try
                    {
                        smtp.Send(msg);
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
        }

        private void GetEmailInfo()
        {
            // Reads only emailInfo into the current _sm, without the shared lock; the last
            // emailInfo element in the file wins.
            XmlTextReader reader = new XmlTextReader(_XmlPath);
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "emailInfo")
                    {
                        _sm.emailAccount = reader.GetAttribute("emailAccount");
                        _sm.emailPwd = reader.GetAttribute("emailPwd");
                        _sm.emailStmp = reader.GetAttribute("emailStmp");
                        _sm.emailToPath = reader.GetAttribute("emailToPath");
                        // isStart is true for any value but "0", including a missing attribute.
                        _sm.isStart = reader.GetAttribute("isStart") != "0";
                    }

                }
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
        private void sendmailtostr(string _title, string _content)
        {
            // Email settings are re-read before every message, so edits to emailInfo apply to the
            // next mail without a new job, and GetEmailInfo's isStart decides whether mail is
            // sent.
            GetEmailInfo();
            if (_sm.isStart)
            {
                if (sendmail(_title, _content))
                {
                    log.WriteInfoLog(_content + ",邮件发送成功");
                }
                else
                {
                    // A failed send is only logged, and callers carry on.
                    log.WriteInfoLog("邮件发送失败");
                }
            }
        }
        /// <summary>
        /// Reads the attribute of the last element with that name as an integer and returns whether
        /// it is non-zero, so "1" gives true and "0" gives false. No matching element gives false;
        /// a non-numeric value throws FormatException, which is logged and rethrown to the timer
        /// handler.
        /// </summary>
        private bool GetXmlToByStr(string _localName, string _attribute)
        {
            bool _check = false;
            lock (obj)
            {
                XmlTextReader reader = new XmlTextReader(_XmlPath);
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _localName)
                        {
                            _check = Convert.ToInt32(reader.GetAttribute(_attribute)) != 0;
                        }
                    }
                    return _check;
                }
                catch (Exception ex)
                {
                    log.WriteErrLog(ex.Message);
                    throw;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }


        /// <summary>
        /// 根据XML节点名称及路径，获取此属性存储的值
        /// </summary>
        /// <param name="_localName"></param>
        /// <param name="_attribute"></param>
        /// <returns></returns>
        private string GetXmlContentByattr(string _localName, string _attribute)
        {
            // Stays empty when no element matches; an element without the attribute gives null,
            // which the callers' IsNullOrEmpty checks treat like empty.
            string _value = string.Empty;
            lock (obj)
            {
                XmlTextReader reader = new XmlTextReader(_XmlPath);
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _localName)
                        {
                            _value = reader.GetAttribute(_attribute);
                        }
                    }
                    return _value;
                }
                catch (Exception ex)
                {
                    log.WriteErrLog(ex.Message);
                    throw;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 根据XML节点名称及路径，修改此属性存储的值
        /// </summary>
        /// <param name="_xmlNode">XML节点名称</param>
        /// <param name="_xmlattr">XML属性名称</param>
        /// <param name="_str">要写入的属性值</param>
        private bool SetStrToXMl(string _xmlNode, string _xmlattr, string _str)
        {
            // Rewrites the whole file through XmlDocument. Only an existing attribute on a direct
            // child of Settings can be changed, because a missing node or attribute throws a
            // NullReferenceException that the catch turns into false.
            XmlDocument xdoc = new XmlDocument();
            lock (obj)
            {
                try
                {
                    xdoc.Load(_XmlPath);
                    XmlAttributeCollection _collection = (xdoc.SelectSingleNode("/Settings/" + _xmlNode) as XmlElement).Attributes;
                    _collection[_xmlattr].Value = _str;
                    xdoc.Save(_XmlPath);
                    return true;
                }
                catch (Exception ex)
                {
                    // Failures are only logged; every caller in this class ignores the returned
                    // value.
                    log.WriteErrLog(ex.Message);
                    return false;
                }
            }
        }


        /// <summary>
        /// 读取XML数据到模板
        /// </summary>
        /// <returns></returns>
        private SettingsModel GetXmlToModel()
        {
            // Builds a new model in one pass over the file. Each section's attributes overwrite
            // the fields, so a repeated element's last copy wins, and a missing section leaves
            // those fields at their defaults.
            SettingsModel sm = new SettingsModel();
            lock (obj)
            {
                XmlTextReader reader = new XmlTextReader(_XmlPath);
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "UserSettings")
                        {
                            sm.ipPath = reader.GetAttribute("ipPath");
                            sm.userName = reader.GetAttribute("userName");
                            sm.userPwd = reader.GetAttribute("userPwd");
                            // _sharePath is rebuilt on every load, so later cleanup targets the share
                            // of the current settings.
                            _sharePath = string.Format(@"\\{0}\{1}", sm.ipPath, sm.userName);
                        }
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ScheduledTask")
                        {
                            // A missing attribute converts to 0, meaning daily, while a
                            // non-numeric value throws and is logged and rethrown.
                            sm.isdayandweek = Convert.ToInt32(reader.GetAttribute("isdayandweek"));
                            sm.dayTime = reader.GetAttribute("dayTime");
                            sm.weekDay = reader.GetAttribute("weekDay");
                            sm.weekTime = reader.GetAttribute("weekTime");
                            sm.timeOut = reader.GetAttribute("timeOut");
                        }
                        // Every non-empty text node replaces backList, and in the layout createXml
                        // writes, backpathList is the only element meant to hold text. Entries are
                        // split on commas with empty ones kept, so "C:\a,,C:\b" gives three
                        // entries.
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            if (!string.IsNullOrEmpty(reader.Value))
                            {
                                sm.backList = reader.Value.Split(new char[] { ',' });
                            }
                        }
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "emailInfo")
                        {
                            sm.emailAccount = reader.GetAttribute("emailAccount");
                            sm.emailPwd = reader.GetAttribute("emailPwd");
                            sm.emailStmp = reader.GetAttribute("emailStmp");
                            sm.emailToPath = reader.GetAttribute("emailToPath");
                            // sendmailtostr overwrites this through GetEmailInfo before each send,
                            // so that later reading decides whether mail is sent.
                            sm.isStart = Convert.ToInt32(reader.GetAttribute("isStart")) == 0;
                        }
                    }
                    return sm;

                }
                catch (Exception ex)
                {
                    log.WriteErrLog(ex.Message);
                    throw;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 将模板值写入XML
        /// </summary>
        /// <returns></returns>
        private bool SetModelToXMl(SettingsModel _sm)
        {
            // Writes every field of the given model into the existing nodes and saves the file.
            // Unlike SetStrToXMl it takes no lock, and isStart is not written.
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(_XmlPath);
                XmlAttributeCollection _userSettings = (xdoc.SelectSingleNode("/Settings/UserSettings") as XmlElement).Attributes;
                _userSettings["ipPath"].Value = _sm.ipPath;
                _userSettings["userName"].Value = _sm.userName;
                _userSettings["userPwd"].Value = _sm.userPwd;
                XmlAttributeCollection _scheduledTask = (xdoc.SelectSingleNode("/Settings/ScheduledTask") as XmlElement).Attributes;
                _scheduledTask["isdayandweek"].Value = _sm.isdayandweek.ToString();
                _scheduledTask["dayTime"].Value = _sm.dayTime;
                _scheduledTask["weekDay"].Value = _sm.weekDay;
                _scheduledTask["weekTime"].Value = _sm.weekTime;
                _scheduledTask["timeOut"].Value = _sm.timeOut;
                string _backlist = string.Empty;
                // Joins backList with commas and trims the trailing one, so {C:\a, C:\b} becomes
                // "C:\a,C:\b", the form GetXmlToModel splits again; a null backList throws and the
                // catch returns false.
                for (int i = 0; i < _sm.backList.Length; i++)
                {
                    _backlist += _sm.backList[i] + ",";
                }
                (xdoc.SelectSingleNode("/Settings/backpathList") as XmlElement).InnerText = _backlist.TrimEnd(new char[] { ',' });



                XmlAttributeCollection _emailInfo = (xdoc.SelectSingleNode("/Settings/emailInfo") as XmlElement).Attributes;
                _emailInfo["emailAccount"].Value = _sm.emailAccount;
                _emailInfo["emailPwd"].Value = _sm.emailPwd;
                _emailInfo["emailStmp"].Value = _sm.emailStmp;
                _emailInfo["emailToPath"].Value = _sm.emailToPath;
                xdoc.Save(_XmlPath);
                return true;
            }
            catch (Exception ex)
            {
                log.WriteErrLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 将毫秒转换成日期格式：x天x时x分x秒
        /// </summary>
        /// <param name="ms">毫秒</param>
        /// <returns></returns>
        private string millisecondToDate(long ms)
        {
            // Takes whole days, hours, minutes and seconds off ms in turn. 95,445,000 ms gives 1
            // day, 2 h, 30 min and 45 s, returned as "01天02:30:45". Day and hour are zero-padded
            // to two digits, while minute and second are appended as plain numbers.
            int ss = 1000;
            int mi = ss * 60;
            int hh = mi * 60;
            int dd = hh * 24;

            long day = ms / dd;
            long hour = (ms - day * dd) / hh;
            long minute = (ms - day * dd - hour * hh) / mi;
            long second = (ms - day * dd - hour * hh - minute * mi) / ss;
            long milliSecond = ms - day * dd - hour * hh - minute * mi - second * ss;

            string sDay = day < 10 ? "0" + day : "" + day; //天
            string sHour = hour < 10 ? "0" + hour : "" + hour;//小时
            string sMinute = minute < 10 ? "0" + minute : "" + minute;//分钟
            string sSecond = second < 10 ? "0" + second : "" + second;//秒
            string sMilliSecond = milliSecond < 10 ? "0" + milliSecond : "" + milliSecond;//毫秒
            sMilliSecond = milliSecond < 100 ? "0" + sMilliSecond : "" + sMilliSecond;

            return sDay + "天" + sHour + ":" + minute + ":" + second;

        }

        private long dateToMillisecond(int _day, int _hour)
        {

            // Hours are totalled and scaled in int arithmetic before widening to long, so 3 days
            // and 0 hours gives 259,200,000.
            return (_day * 24 + _hour) * 60 * 60 * 1000;

        }


        /// <summary>
        /// 执行备份命令操作
        /// </summary>
        /// <param name="StartFileArg"></param>
        /// <param name="_EnableRaisingEvents"></param>
        /// <returns></returns>
        private bool RealAction(string StartFileArg, bool _EnableRaisingEvents,ref string errmsg)
        {
            // Takes the shared lock, and since the monitor is re-entrant, a call from
            // CmdProcess_OutputDataReceived, which already holds it on the same thread, proceeds.
            lock (obj)
            {
             
                Process CmdProcess = new Process();
                try
                {
                    
                    CmdProcess.StartInfo.FileName = "cmd.exe";
                    CmdProcess.StartInfo.Arguments = @"C:\Windows\System32\cmd.exe";
                    CmdProcess.StartInfo.CreateNoWindow = true;
                    CmdProcess.StartInfo.UseShellExecute = false;
                    CmdProcess.StartInfo.RedirectStandardInput = true;
                    CmdProcess.StartInfo.RedirectStandardOutput = true;
                    CmdProcess.StartInfo.RedirectStandardError = true;
                    CmdProcess.StartInfo.Verb = "RunAs";
                    CmdProcess.OutputDataReceived += new DataReceivedEventHandler(CmdProcess_OutputDataReceived);
                    CmdProcess.ErrorDataReceived += new DataReceivedEventHandler(CmdProcess_ErrorDataReceived);
                    // Output is read asynchronously, so its events keep firing after this method
                    // returns; CmdProcess_Exited closes the Process object once all of it is read.
                    CmdProcess.EnableRaisingEvents = _EnableRaisingEvents;
                    CmdProcess.Exited += new EventHandler(CmdProcess_Exited);
                    CmdProcess.Start();
                    // _cmd is set before any command is typed, so this shell's echoes are the ones
                    // CmdProcess_OutputDataReceived counts from here on, and echoes from earlier
                    // shells are ignored.
                    _cmd = CmdProcess;
                    CmdProcess.StandardInput.WriteLine(StartFileArg);
                    CmdProcess.BeginOutputReadLine();
                    CmdProcess.BeginErrorReadLine();
                    CmdProcess.StandardInput.WriteLine("exit");
                    // true means only that the shell started; robocopy's outcome is not known at
                    // this point.
                    return true;
                }

                catch (Exception ex)
                {
                    log.WriteErrLog(ex.Message);
                    errmsg = ex.Message;
                    if (CmdProcess != null)
                    {
                        CmdProcess.Close();
                        CmdProcess.Dispose();
                    }
                }

            }
            // Reached only through the catch, and errmsg then holds the exception message.
            return false;
        }

        /// <summary>
        /// The shell's stderr lines are logged as info, not as errors, and the null Data that marks
        /// the end of the stream is skipped.
        /// </summary>
        private void CmdProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                log.WriteInfoLog(e.Data);
            }
        }

        /// <summary>
        /// Handles each stdout line of a backup shell on a thread-pool thread, under the shared
        /// lock, so folder advance and completion do not interleave with config access.
        /// </summary>
        private void CmdProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (obj)
            {
                if (e.Data != null)
                {
                    log.WriteInfoLog(e.Data);
                    // The ">exit" echo is how the end of one robocopy run is detected: each cmd
                    // session is fed "exit" right after the robocopy line, and the prompt echoes
                    // it back only once robocopy has returned. Each echo of the job's current
                    // process moves the job on to the next folder; an earlier job's is not counted.
                    if (e.Data.Contains(">exit") && sender == _cmd)
                    {
                        _backRow++;
                        // Completion runs when the last folder's echo arrives and no abort flag is
                        // set; with three folders, the third echo raises _backRow from 2 to 3.
                        if (_backRow == _sm.backList.Length && _carryMsg < 1)
                        {
                            if (_timeoutTr!=null)
                            {
                                _timeoutTr.Close();
                                _timeoutTr.Dispose();
                            }
                            if(_probeTimer!=null)
                            {
                                _probeTimer.Close();
                                _probeTimer.Dispose();
                            }
                            // 4 stops the probe handler from acting on this finished job.
                            errnum = 4;
                            if (string.IsNullOrEmpty(_sharePath))
                            {
                                _sharePath = string.Format(@"\\{0}\{1}", _sm.ipPath, _sm.userName);
                            }
                            if (ExecuteByCmd("net use " + _sharePath + " /del /Y",ref errmsg))
                            {
                                log.WriteInfoLog("已关闭磁盘共享");
                            }
                            else
                            {
                                log.WriteErrLog("关闭磁盘共享失败"+errmsg);
                            }
                                                        
                            // An empty ExecuteTime and isErr "0" mark the job as done. _scheduleTimer_Elapsed
                            // then stops running the next-day retry and falls back to the
                            // scheduled hour.
                            SetStrToXMl("ExceptionTask", "ExecuteTime", "");
                            SetStrToXMl("ExceptionTask", "isErr", "0");
                            sendmailtostr("备份客户端提示", "备份完成,等待下次备份");
                             log.WriteInfoLog("备份完成,等待下次备份");
                        }
                        // _tid holds the index of the last folder started from here, and the
                        // handler returns when the new index equals it.
                        if (_tid == _backRow)
                        {
                            return;
                        }
                        // An index past the end of the list, or any abort flag, ends the chain;
                        // otherwise the next folder starts in a new shell that replaces _cmd.
                        if (_backRow < _sm.backList.Length && _carryMsg < 1)
                        {
                            _tid = _backRow;
                            log.WriteInfoLog("执行exited第" + (_backRow + 1) + "个备份地址-" + _sm.backList[_backRow]);
                            string StartFileArg = string.Format("robocopy {0}  \"{1}\\{2}\"  /mir /R:3 /W:0",
                                                                    "\"" + _sm.backList[_backRow] + "\"", _sharePath,
                                                                   Path.GetFileNameWithoutExtension(_sm.backList[_backRow]));
                            RealAction(StartFileArg, true,ref errmsg);
                        }

                    }
                }
            }
        }
        private void CmdProcess_Exited(object sender, EventArgs e)
        {
            // Closed once its output has been read to the end, so no process handle is left open.
            Process CmdProcess = (Process)sender;
            CmdProcess.WaitForExit();
            CmdProcess.Close();
        }
    }

}
