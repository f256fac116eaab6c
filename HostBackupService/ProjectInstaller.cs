/*
 * Registers the service at install time. The process runs under the LocalSystem account, and the
 * service starts automatically with the system. The name here is the same string HostBackupService
 * assigns to ServiceName.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace HostBackupService
{
    /// <summary>
    /// InstallUtil安装服务时使用的安装程序
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
            processInstaller.Account = ServiceAccount.LocalSystem;
            ServiceInstaller serviceInstaller = new ServiceInstaller();
            serviceInstaller.ServiceName = "HostBackupService";
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.Add(processInstaller);
            Installers.Add(serviceInstaller);
        }
    }
}
