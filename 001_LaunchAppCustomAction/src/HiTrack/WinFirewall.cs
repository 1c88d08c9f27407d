using System;
using System.Diagnostics;

namespace HiTrack
{
    public class WinFirewall
    {
        /// <summary>
        /// Adds an inbound allow rule for the program through netsh, and throws when netsh fails.
        /// </summary>
        public static void WhiteListApp(string name, string path)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("netsh",
                "advfirewall firewall add rule name=\"" + name + "\" dir=in action=allow program=\"" + path + "\" enable=yes");
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("netsh exited with code " + process.ExitCode);
                }
            }
        }
    }
}
