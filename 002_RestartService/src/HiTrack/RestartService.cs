/*
 * Restarts a service by name. It stops the service only if it is running and waits up to 30
 * seconds for Stopped, then pauses, starts it and blocks until it runs.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace HiTrack
{
    public class RestartService
    {
        public static void Restart(string name, int seconds)
        {
            ServiceController serviceController = new ServiceController(name);
            if (serviceController.Status == ServiceControllerStatus.Running)
            {
                serviceController.Stop();
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
            // The pause is seconds * 1000 ms, so passing 0 starts the service again at once.
            Thread.Sleep(seconds * 1000);
            serviceController.Start();
            serviceController.WaitForStatus(ServiceControllerStatus.Running);
        }
    }
}
