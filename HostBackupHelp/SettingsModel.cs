namespace HostBackupHelp
{
    /// <summary>
    /// Holds the backup settings. Times, timeout and schedule are kept as strings and are not
    /// checked here.
    /// </summary>
    public class SettingsModel
    {

        /// <summary>
        /// ip路径
        /// </summary>
        public string ipPath { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string userPwd { get; set; }
        /// <summary>
        /// 0为日，1为周
        /// </summary>
        public int isdayandweek { get; set; }
        /// <summary>
        /// 日备份执行时间 8:00
        /// </summary>
        public string dayTime { get; set; }
        /// <summary>
        /// 周备份字母执行时间
        /// </summary>
        public string weekDay { get; set; }
        /// <summary>
        /// 周备份执行时间
        /// </summary>
        public string weekTime { get; set; }
        /// <summary>
        /// 超时时间
        /// </summary>
        public string timeOut { get; set; }
        /// <summary>
        /// 需要备份的文件文件夹
        /// </summary>
        public string[] backList { get; set; }
        /// <summary>
        /// Whether the scheduled backup is switched on.
        /// </summary>
        public bool isStart { get; set; }

        #region 【邮件配置】

        /// <summary>
        /// Mail notification settings. emailStmp is the mail server and emailToPath the recipient
        /// address.
        /// </summary>
        public string emailAccount { get; set; }
        public string emailPwd { get; set; }
        public string emailStmp { get; set; }
        public string emailToPath { get; set; }

        #endregion

    }
}
