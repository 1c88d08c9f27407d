/*
 * xUnit tests that run the programs through their Main methods. Service status lives in files
 * under the folder that SERVICES names. PATH is swapped to decide whether netsh can be found.
 * FIREWALL_RULES names a fresh file that the tests read back after an install.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests set environment variables that the code under test reads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
    static string NewFolder()
    {
        // A GUID name gives each test its own empty folder, so files from earlier tests never leak
        // in.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }

    // Runs a program's private Main as its start would.
    static void RunMain(Type program, params string[] args)
    {
        try
        {
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps whatever Main throws. Rethrowing the inner exception lets
            // assertions check the real type.
            throw e.InnerException;
        }
    }

    static string InstallService(string name, string status)
    {
        string folder = NewFolder();
        // ServiceController reads this folder, so this test's services replace those of any
        // earlier test.
        Environment.SetEnvironmentVariable("SERVICES", folder);
        // The single line is the starting status. Each Stop or Start appends one more line.
        File.WriteAllText(Path.Combine(folder, name), status + "\n");
        return Path.Combine(folder, name);
    }

    /// <summary>
    /// For Running, the stop appends Stopped and the start appends Running. For Stopped, only
    /// Running is appended.
    /// </summary>
    [Theory]
    [InlineData("Running", new[] { "Running", "Stopped", "Running" })]
    [InlineData("Stopped", new[] { "Stopped", "Running" })]
    public void RestartStopsARunningServiceAndStartsIt(string status, string[] history)
    {
        string service = InstallService("htFront", status);
        RunMain(typeof(RestartService.RestartService), "htFront", "0");
        Assert.Equal(history, File.ReadAllLines(service));
    }

    [Fact]
    public void RestartOfAnUnknownServiceFails()
    {
        InstallService("htFront", "Running");
        // Only htFront has a file, so looking up htBack throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => RunMain(typeof(RestartService.RestartService), "htBack", "0"));
    }

    [Fact]
    public void UninstallStopsBackWhenFrontIsMissingAndCloses()
    {
        string back = InstallService("htBack", "Running");
        Application.Run(new UninstSvc.Form1());
        // Application.Run returns only once the form has closed.
        Assert.Equal(new[] { "Running", "Stopped" }, File.ReadAllLines(back));
    }

    // Installs into /opt/App/ with the given search path for netsh; returns the rules file.
    static string Install(string searchPath)
    {
        string rules = Path.Combine(NewFolder(), "firewall.rules");
        // The log is deleted first so that a stale log cannot pass the assertion.
        string log = Path.GetTempPath() + "HiTrack_Install.log";
        File.Delete(log);
        string oldPath = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("FIREWALL_RULES", rules);
        Environment.SetEnvironmentVariable("PATH", searchPath);
        try
        {
            RunMain(typeof(HostExample.Program), "/opt/App/");
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", oldPath);
            // This runs in the finally block, so the log is checked even when the install throws.
            Assert.Equal("/opt/App/", File.ReadAllText(log));
        }
        return rules;
    }

    [Fact]
    public void InstallLogsTheFolderAndAddsThreeRules()
    {
        string[] rules = File.ReadAllLines(Install(Environment.GetEnvironmentVariable("PATH")));
        // There is one rule per executable, in the order they were added.
        Assert.Equal(3, rules.Length);
        Assert.Matches("Service Manager dir=in action=allow program=/opt/App/ServiceMgr.exe enable=yes$", rules[0]);
        Assert.Matches("Site Manager dir=in action=allow program=/opt/App/FrontSvc.exe enable=yes$", rules[1]);
        Assert.Matches("SVP Agent dir=in action=allow program=/opt/App/BackSvc.exe enable=yes$", rules[2]);
    }

    [Fact]
    public void InstallWithoutNetshStillLogsAndFails()
    {
        // Program.Main raises OnAfterInstall through reflection. Its failure therefore stays
        // wrapped after RunMain unwraps the outer exception.
        Exception e = Assert.Throws<TargetInvocationException>(() => Install(NewFolder()));
        Assert.StartsWith("Adding the firewall rules failed", e.InnerException.Message);
    }
}
