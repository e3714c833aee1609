/*
 * Checks how the host example builds and reuses the subassembly's proxy DLL. The constructor
 * copies the host, the subassembly DLL and the proxy template into a new temporary folder. RunHost
 * then starts the host there under mono with no arguments, so the host makes all four calls. The
 * tests cover the first build, rebuilding only when the template changes, and a failed compile.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Each test runs the host example as a new process in a fresh folder, since the class compiles its proxy once per process.
public class ProxyTests
{
    /// <summary>
    /// Each call is expected to print its name followed by this suffix; the version part comes from
    /// the template's %Version_Proxy% placeholder, as the second test shows.
    /// </summary>
    const string Line = ": RStO12_Tafel_1_Zeile_2_2_V2020_1, 1a13a36a717747e0a429a348c048b0f1.xaml, 13.0.1361.0";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    string Template => Path.Combine(directory, "ProxyDllTemplate.tpl");
    string ProxyDll => Path.Combine(directory, "1a13a36a717747e0a429a348c048b0f1_Proxy.dll");

    public ProxyTests()
    {
        Directory.CreateDirectory(directory);
        foreach (string file in new[] { "Host.exe", "RStO12_Tafel_1_Zeile_2_2_V2020_1.dll", "ProxyDllTemplate.tpl" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(directory, file));
    }

    (int ExitCode, string Output) RunHost()
    {
        var start = new ProcessStartInfo("mono", "Host.exe") { WorkingDirectory = directory, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        using (Process host = Process.Start(start))
        {
            // Both streams are joined so that error text from a failed load can be found.
            string output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
            host.WaitForExit();
            return (host.ExitCode, output);
        }
    }

    [Fact]
    public void FirstRunMakesProxyAndHandsOnEachCall()
    {
        var (exitCode, output) = RunHost();
        Assert.Equal(0, exitCode);
        Assert.True(File.Exists(ProxyDll));
        // Lines must match exactly and in call order.
        Assert.Equal(new[] { "GetInputParameters", "GetOutputParameters", "GetLogicalNames", "Draw" }.Select(call => call + Line),
            output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void OnlyTemplateNewerThanProxyIsCompiledAgain()
    {
        RunHost();
        File.WriteAllText(Template, File.ReadAllText(Template).Replace("%Version_Proxy%", "changed"));
        // The template's text has changed, but it is now older than the proxy, so the old proxy
        // and its version are kept.
        File.SetLastWriteTime(Template, File.GetLastWriteTime(ProxyDll).AddHours(-1));
        Assert.Contains("13.0.1361.0", RunHost().Output);
        File.SetLastWriteTime(Template, File.GetLastWriteTime(ProxyDll).AddHours(1));
        Assert.Contains("Draw" + Line.Replace("13.0.1361.0", "changed"), RunHost().Output);
        // With no template left, the existing proxy is still used.
        File.Delete(Template);
        Assert.Contains("Draw" + Line.Replace("13.0.1361.0", "changed"), RunHost().Output);
    }

    [Fact]
    public void TemplateThatDoesNotCompileStopsTheLoad()
    {
        File.WriteAllText(Template, "not C#");
        var (exitCode, output) = RunHost();
        Assert.NotEqual(0, exitCode);
        Assert.Contains("Failed to compile assembly from source!", output);
    }
}
