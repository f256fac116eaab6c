/*
 * Each start builds a fresh HelpClass and starts its task timers, and stop hands that same
 * instance to closeRobocopyToXml. OnStop therefore expects OnStart to have run first.
 */
using System.ServiceProcess;
using HostBackupHelp;

namespace HostBackupService
{
    /// <summary>
    /// 备份服务：启动时运行HelpClass的任务计时器，停止时关闭备份并记录下次执行时间
    /// </summary>
    public class HostBackupService : ServiceBase
    {
        private HelpClass _help;

        public HostBackupService()
        {
            ServiceName = "HostBackupService";
        }

        protected override void OnStart(string[] args)
        {
            _help = new HelpClass();
            _help.taskStart();
        }

        protected override void OnStop()
        {
            _help.closeRobocopyToXml();
        }
    }
}
