using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

using HiTrack;

namespace LaunchAppCustomAction
{
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        private IContainer components = null;
        
        public Installer1()
        {
            InitializeComponent();
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            // AppLocation is joined to file names with no separator added, so it must end with
            // one: "C:\App\" gives "C:\App\ServiceMgr.exe".
            string sAppLoc = Context.Parameters["AppLocation"];

            // Passing false overwrites the file, so it holds only the latest install path. This
            // write sits outside the try, so its failures still escape.
            using (StreamWriter sw = new StreamWriter(Path.GetTempPath() + "HiTrack_Install.log", false))
            {
                sw.Write(sAppLoc);
            }

            // If one entry throws, the entries after it are skipped and the install fails.
            try
            {
                string sAppSvcMgrEXE = sAppLoc + "ServiceMgr.exe";
                string sAppMgrFrontEXE = sAppLoc + "FrontSvc.exe";
                string sAppMgrBackEXE = sAppLoc + "BackSvc.exe";

                // add service mgr
                WinFirewall.WhiteListApp("Hi-Track Service Manager", sAppSvcMgrEXE);

                // add app mgr front
                WinFirewall.WhiteListApp("Hi-Track Site Manager", sAppMgrFrontEXE);

                // add app mgr back
                WinFirewall.WhiteListApp("Hi-Track SVP Agent", sAppMgrBackEXE);
            }
            catch (Exception oEx)
            {
                throw new InstallException("Adding the firewall rules failed: " + oEx.Message, oEx);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
