// Stand-in for the Windows service control manager, for machines that have none; a run puts it
// first with MONO_PATH=<root>/stubs/bin. Each installed service is a file named after it in the
// folder that SERVICES names (the temp folder's "services" when unset). Its lines are the
// service's history, the last one its status.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending, StopPending, Running, ContinuePending, PausePending, Paused
    }

    public class ServiceController
    {
        public ServiceController()
        {
        }

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), History().Last()); }
        }

        public void Stop()
        {
            File.WriteAllLines(FilePath(), History().Concat(new[] { "Stopped" }));
        }

        public void Start()
        {
            File.WriteAllLines(FilePath(), History().Concat(new[] { "Running" }));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            WaitForStatus(desiredStatus, TimeSpan.MaxValue);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (Status != desiredStatus)
            {
                if (watch.Elapsed > timeout)
                {
                    throw new TimeoutException("Service " + ServiceName + " did not reach " + desiredStatus + " in time.");
                }
                Thread.Sleep(100);
            }
        }

        private string FilePath()
        {
            string folder = Environment.GetEnvironmentVariable("SERVICES") ?? Path.Combine(Path.GetTempPath(), "services");
            return Path.Combine(folder, ServiceName);
        }

        private string[] History()
        {
            string path = FilePath();
            if (!File.Exists(path))
            {
                throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
            }
            return File.ReadAllLines(path);
        }
    }
}
