/*
 * Appends timestamped lines prefixed "Client:" to hourly log files under the application base
 * directory, with info and error entries in separate folders. Each write opens its file in append
 * mode and closes it at once, and ExistPath creates the folder first, so no setup call is needed.
 */
using System;
using System.Text;
using System.IO;

namespace HostBackupClient
{
    public static class log
    {
        /// <summary>
        /// 服务名称
        /// </summary>
        public static string logfilename { get; set; }
        /// <summary>
        /// 是否写入日志
        /// </summary>
        public static bool isWriteLog { get; set; }
        /// <summary>
        /// 信息提示日志
        /// </summary>
        public static void WriteInfoLog(string _logstr)
        {
            try
            {
                // When isWriteLog is false, nothing is written and no error is logged.
                if (!isWriteLog) return;
                string filename = string.Empty;
                // Without logfilename, the file is named by date and hour only, so all writers in
                // that hour share one file.
                if(string.IsNullOrEmpty(logfilename))
                {
                    filename = DateTime.Now.ToString("yyyyMMdd_HH");
                }
                else
                {
                    filename = DateTime.Now.ToString("yyyyMMdd_HH") + "_" + logfilename;
                }
                using (StreamWriter sw = new StreamWriter(ExistPath("logs/Info/") + filename + ".Log", true, Encoding.UTF8))
                {
                    sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Client:" + _logstr);
                }
            }
            catch(Exception ex)
            {
                // Failures go to the error log, but an exception raised there is not caught and
                // reaches the caller.
                WriteErrLog(ex.ToString());
            }
        }
        /// <summary>
        /// Unlike the other overload, this one ignores isWriteLog, has no try/catch, and puts the
        /// user name before a timestamp with no underscore.
        /// </summary>
        public static void WriteInfoLog(string _logstr,string _userName)
        {
            using (StreamWriter sw = new StreamWriter(ExistPath("logs/Info/") + _userName + "_" + DateTime.Now.ToString("yyyyMMddHH") + ".Log", true, Encoding.UTF8))
            {
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Client:" + _logstr);
            }
        }
        public static void WriteErrLog(string _logstr)
        {
            using (StreamWriter sw = new StreamWriter(ExistPath("logs/Error/") + DateTime.Now.ToString("yyyyMMdd_HH") + ".Log", true, Encoding.UTF8))
            {
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Client:" + _logstr);
            }
        }
        /// <summary>
        /// 检测文件夹是否存在
        /// </summary>
        public static string ExistPath(string _path)
        {
            string basepath= AppDomain.CurrentDomain.BaseDirectory;
            // Callers append a file name straight onto the result, so _path must end with a
            // separator.
            if (!Directory.Exists(basepath+ _path))
            {
                return Directory.CreateDirectory(basepath + _path).FullName;
            }
            else
                return basepath + _path;

        }
    }
}
