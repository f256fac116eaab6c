/*
 * Appends timestamped lines to hourly log files under logs/Info and logs/Error in the
 * application's base directory. Each write opens the file in UTF-8 append mode, adds one line and
 * closes it, and ExistPath creates the folder on first use. The shared lock covers the
 * one-argument info writer and the error writer, and isWriteLog gates only the one-argument info
 * writer.
 */
using System;
using System.Text;
using System.IO;

namespace HostBackupHelp
{
    public static class log
    {
        /// <summary>
        /// The one-argument WriteInfoLog and WriteErrLog take this lock. The per-user overload
        /// opens files without it.
        /// </summary>
        private static readonly object obj = new object();

        // 设置 log 文件的名字
        public static string logfilename { get; set; }

        public static bool isWriteLog { get; set; }

        // 记录系统运行日志 
        public static void WriteInfoLog(string _logstr)
        {
            try
            {
                lock (obj)
                {
                    // Checked inside the lock, so when logging is off the call returns before any
                    // path is built or file is opened.
                    if (isWriteLog == false)
                        return;
                    string strfilename = string.Empty;
                    // With logfilename set to svc, a call made during hour 14 writes to
                    // yyyyMMdd_14_svc.Log; when it is unset, the _svc part is dropped.
                    if (string.IsNullOrEmpty(logfilename))
                    {
                        strfilename = DateTime.Now.ToString("yyyyMMdd_HH");
                    }
                    else
                    {
                        strfilename = DateTime.Now.ToString("yyyyMMdd_HH") + "_" + logfilename;
                    }
                    using (StreamWriter loginfo = new StreamWriter(ExistPath("logs/Info/") + strfilename + ".Log", true, System.Text.Encoding.UTF8))
                    {
                        loginfo.WriteLine(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Service:" + _logstr);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is recorded in the error log and then rethrown; if that error write
                // also throws, its exception propagates instead of the original.
                WriteErrLog(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// 按用户名和小时分文件
        /// </summary>
        public static void WriteInfoLog(string _logstr, string _userName)
        {

            // The file name is the user name, an underscore, then yyyyMMddHH with no inner
            // underscore, so these files stay apart from the one-argument files.
            using (StreamWriter loginfo = new StreamWriter(ExistPath("logs/Info/") + _userName + "_" + System.DateTime.Now.ToString("yyyyMMddHH") + ".Log", true, System.Text.Encoding.UTF8))
            {
                loginfo.WriteLine(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Service:" + _logstr);
            }
        }

        // 记录系统执行出错log 
        public static void WriteErrLog(string _logstr)
        {
            lock (obj)
            {
                using (StreamWriter loginfo = new StreamWriter(ExistPath("logs/Error/") + DateTime.Now.ToString("yyyyMMdd_HH") + ".Log", true, System.Text.Encoding.UTF8))
                {
                    loginfo.WriteLine(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Service:" + _logstr);
                }
            }
        }

        // log日志存储路径 
        public static string ExistPath(string _path)
        {
            // The relative path is joined straight on, after a separator: a service host's own
            // application domain (mono-service) gives BaseDirectory without the trailing one.
            var currentDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Directory.Exists(currentDir + _path))
            {
                // Callers append a file name straight onto the returned path.
                return Directory.CreateDirectory(currentDir + _path).FullName;
            }
            return currentDir + _path;
        }

    }
}
