// Stand-in for the Windows service control manager (System.ServiceProcess.ServiceController),
// compiled into the client on non-Windows hosts only, with just what main.cs calls.
// An installed service is a file in $SCM_ROOT (default "services" under the current folder) named
// after the service and holding its exe's full path. Start() runs the exe under Debian's
// mono-service, whose lock file <name>.lock beside it holds the service's pid.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController : IDisposable
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        private static string Root
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("SCM_ROOT") ?? "services"); }
        }

        private string LockFile
        {
            get { return Path.Combine(Root, ServiceName + ".lock"); }
        }

        public static ServiceController[] GetServices()
        {
            if (!Directory.Exists(Root))
            {
                return new ServiceController[0];
            }
            return Directory.GetFiles(Root).Where(f => !f.EndsWith(".lock"))
                .Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        /// <summary>
        /// Stopped unless the pid in the lock file lives. mono-service writes that pid before it calls
        /// OnStart and catches SIGTERM only after OnStart, so until then the service is StartPending.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                int pid = Pid();
                if (pid == 0)
                {
                    return ServiceControllerStatus.Stopped;
                }
                string caught = File.ReadAllLines("/proc/" + pid + "/status").First(l => l.StartsWith("SigCgt:")).Substring(7).Trim();
                return (Convert.ToUInt64(caught, 16) & (1UL << 14)) != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.StartPending;
            }
        }

        private int Pid()
        {
            int pid;
            if (File.Exists(LockFile) && int.TryParse(File.ReadAllText(LockFile).Trim(), out pid) && Directory.Exists("/proc/" + pid))
            {
                return pid;
            }
            return 0;
        }

        public void Start()
        {
            string exe = File.ReadAllText(Path.Combine(Root, ServiceName)).Trim();
            // mono-service refuses to start while its lock file exists; a service that died without
            // OnStop leaves one behind.
            if (Pid() == 0)
            {
                File.Delete(LockFile);
            }
            string args = string.Format("-l:{0} -d:{1} -n:{2} {3}", LockFile, Path.GetDirectoryName(exe), ServiceName, exe);
            Process.Start(new ProcessStartInfo("mono-service", args) { UseShellExecute = false }).WaitForExit();
            // mono-service goes to the background; wait until OnStart has returned.
            for (int i = 0; i < 100 && Status != ServiceControllerStatus.Running; i++)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// SIGTERM makes mono-service call OnStop; waits until the process has ended.
        /// </summary>
        public void Stop()
        {
            int pid = Pid();
            Signal("TERM", pid);
            for (int i = 0; i < 300 && pid > 0 && Directory.Exists("/proc/" + pid); i++)
            {
                Thread.Sleep(100);
            }
        }

        public void Continue()
        {
            Signal("USR2", Pid());
        }

        /// <summary>
        /// Signals the service's process; nothing when it does not run (kill's pid 0 is the caller's own group).
        /// </summary>
        private static void Signal(string signal, int pid)
        {
            if (pid > 0)
            {
                Process.Start(new ProcessStartInfo("kill", "-" + signal + " " + pid) { UseShellExecute = false }).WaitForExit();
            }
        }

        public void Refresh()
        {
        }

        public void Dispose()
        {
        }
    }
}
