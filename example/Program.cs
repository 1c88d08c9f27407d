using System.Collections;
using System.Configuration.Install;
using System.Reflection;

namespace HostExample
{
    /// <summary>
    /// Does what a setup does with the custom action: creates the installer, gives it the install
    /// folder (the first argument) as AppLocation and raises the install.
    /// </summary>
    public class Program
    {
        static void Main(string[] args)
        {
            LaunchAppCustomAction.Installer1 installer = new LaunchAppCustomAction.Installer1();
            installer.Context = new InstallContext();
            installer.Context.Parameters["AppLocation"] = args[0];
            Hashtable savedState = new Hashtable();
            installer.Install(savedState);
            // Mono's Installer.Install raises no events, so OnAfterInstall is raised here.
            typeof(Installer).GetMethod("OnAfterInstall", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(installer, new object[] { savedState });
        }
    }
}
