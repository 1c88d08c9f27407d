/*
 * Runs a form with no visible content whose Load handler stops two Windows services, "htFront"
 * then "htBack", and then uninstalls FrontSvc.exe and BackSvc.exe from the folder this program
 * runs from. Main creates the form, the Load event does all the work, and the form then closes
 * itself, which ends the message loop. Each step runs inside its own try block, so a failure in
 * one step, such as a service that is not installed or a stop that times out, still lets the later
 * steps run. Both services are stopped before either executable is uninstalled.
 */
using System;
using System.ServiceProcess;
using System.Configuration.Install;

namespace UninstSvc
{
	public class Form1 : System.Windows.Forms.Form
	{
        private System.ServiceProcess.ServiceController serviceControllerFront;
        private System.ServiceProcess.ServiceController serviceControllerBack;
        /// <summary>
        /// Folder of this executable; both service executables are looked up there, not in the
        /// working directory.
        /// </summary>
        private string installDir;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			InitializeComponent();

			// GetDirectoryName returns the folder without a trailing separator, which is why the
			// uninstall methods add a backslash before the file name.
			installDir = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.serviceControllerFront = new System.ServiceProcess.ServiceController();
            this.serviceControllerBack = new System.ServiceProcess.ServiceController();
            this.serviceControllerFront.ServiceName = "htFront";
            this.serviceControllerBack.ServiceName = "htBack";
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(264, 0);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "Hi-Track Service Uninstall";
            this.Load += new System.EventHandler(this.Form1_Load);

        }

		[STAThread]
		static void Main()
		{
			System.Windows.Forms.Application.Run( new Form1() );
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
            // Each failure is swallowed silently, so no step reports an error and the form always
            // closes.
            try
            {
                StopFront();
            }
            catch (Exception)
            {
            }
            try
            {
                StopBack();
            }
            catch (Exception)
            {
            }
            try
            {
                UninstallFront();
            }
            catch (Exception)
            {
            }
            try
            {
                UninstallBack();
            }
            catch (Exception)
            {
            }
            // Closing the main form ends Application.Run and so ends the process.
            Close();
        }

        private void StopFront()
        {
            // Only a service that is running gets a stop request; reading Status throws if the
            // service is not installed, and Form1_Load catches that.
            if(serviceControllerFront.Status == ServiceControllerStatus.Running)
            {
                serviceControllerFront.Stop();
                // Gives up with a TimeoutException when the service has not stopped in 30 seconds.
                serviceControllerFront.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
        }

        private void StopBack()
        {
            if(serviceControllerBack.Status == ServiceControllerStatus.Running)
            {
                serviceControllerBack.Stop();
                // The same 30-second limit applies as for the front service.
                serviceControllerBack.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
        }

        private void UninstallFront()
        {
            try
            {
                string filepath = installDir + "\\FrontSvc.exe";
                // The log file name is relative, not built from installDir.
                string[] commandLineOptions = { "/LogFile=Uninstall.log" };
                AssemblyInstaller installer = new AssemblyInstaller(filepath, commandLineOptions);
                installer.Uninstall(null);
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }
        }

        private void UninstallBack()
        {
            try
            {
                // Like FrontSvc.exe, this file is resolved next to this program.
                string filepath = installDir + "\\BackSvc.exe";
                string[] commandLineOptions = { "/LogFile=Uninstall.log" };
                AssemblyInstaller installer = new AssemblyInstaller(filepath, commandLineOptions);
                installer.Uninstall(null);
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }
        }

    }
}
