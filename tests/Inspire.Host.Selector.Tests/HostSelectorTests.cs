using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The selector is run as the browser runs it: its own process, given the remote-fitting link.
// It looks for the hosts beside its main module, which under Mono is the runtime, so a copy of the
// runtime sits in the test folder; the hosts are scripts that record the arguments they get.
public class HostSelectorTests
{
    static readonly string Folder = Path.GetDirectoryName(typeof(HostSelectorTests).Assembly.Location);
    static readonly string Runtime = Path.Combine(Folder, "mono");

    static readonly string[] Hosts = { "Zenrovio.Inspire.Host.PatientBase.exe", "Zenrovio.Inspire.Host.Noah4Host.exe", "Inspire - Zenrovio.lnk" };

    static HostSelectorTests()
    {
        File.Copy(Process.GetCurrentProcess().MainModule.FileName, Runtime, true);
        foreach (string host in Hosts)
        {
            string script = Path.Combine(Folder, host);
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$#\" \"$@\" > \"$0.args\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
        }
    }

    // Runs the selector with the given command line; returns "host|argument count|arguments" of the
    // host it started, or null when it started none.
    static string Started(string commandLine)
    {
        foreach (string host in Hosts) File.Delete(Path.Combine(Folder, host + ".args"));
        var start = new ProcessStartInfo(Runtime, "Inspire.Host.Selector.exe " + commandLine) { UseShellExecute = false, WorkingDirectory = Folder };
        using (Process selector = Process.Start(start))
        {
            Assert.True(selector.WaitForExit(30000));
            Assert.Equal(0, selector.ExitCode);
        }
        for (int i = 0; i < 40; i++, Thread.Sleep(50))
        {
            foreach (string host in Hosts)
            {
                string record = Path.Combine(Folder, host + ".args");
                if (File.Exists(record))
                {
                    Thread.Sleep(100);
                    return host + "|" + File.ReadAllText(record).TrimEnd('\n').Replace('\n', '|');
                }
            }
        }
        return null;
    }

    [Fact]
    public void PatientBaseLinkStartsItsHostWithTheLinkAsOneArgument()
    {
        Assert.Equal("Zenrovio.Inspire.Host.PatientBase.exe|1|inspireremotefitting://osName=PB&moduleId=589836&note=a b",
            Started("\"inspireremotefitting://osName=PB&moduleId=589836&note=a b\""));
    }

    [Fact]
    public void Noah4LinkStartsTheBrandsShortcutElseTheHost()
    {
        // Module 589836 is the Zenrovio fitting module; the scheme is matched in any case.
        Assert.Equal("Inspire - Zenrovio.lnk|1|INSPIREREMOTEFITTING://osName=NOAH4&moduleId=589836", Started("\"INSPIREREMOTEFITTING://osName=NOAH4&moduleId=589836\""));
        Assert.Equal("Zenrovio.Inspire.Host.Noah4Host.exe|1|inspireremotefitting://osName=NOAH4", Started("\"inspireremotefitting://osName=NOAH4\""));
    }

    [Fact]
    public void OtherLinksStartNothing()
    {
        Assert.Null(Started("\"otherscheme://osName=PB\""));
        Assert.Null(Started("\"inspireremotefitting://osName=PB\" second"));
        Assert.Null(Started("\"inspireremotefitting://osName=Other&moduleId=1\""));
        Assert.Null(Started("\"inspireremotefitting://moduleId=1\""));
    }
}
