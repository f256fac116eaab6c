/*
 * Hands one HostBackupService to the service control manager, blocking until the service stops.
 */
using System.ServiceProcess;

namespace HostBackupService
{
    static class Program
    {
        /// <summary>
        /// 服务的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new HostBackupService());
        }
    }
}
