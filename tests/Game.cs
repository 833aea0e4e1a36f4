using System.Diagnostics;
using System.Text;

/// <summary>
/// Runs the start program as a player would: a fresh process with its own saved settings folder,
/// fed a command script, and its output read back.
/// </summary>
public sealed class Game : IDisposable
{
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    static string Build(string project, string dll)
    {
        string config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
        return Path.Combine(Root, project, "bin", config, "net10.0", dll);
    }

    public readonly string Prefs = Directory.CreateTempSubdirectory("prefs").FullName;
    readonly List<Process> servers = new List<Process>();

    /// <summary>Starts the time server replacement with an offset; returns its proxy URL.</summary>
    public string TimeServer(double offsetSeconds)
    {
        int port = 20000 + Random.Shared.Next(20000);
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        info.ArgumentList.Add(Build("stubs/TimeServer", "TimeServer.dll"));
        info.ArgumentList.Add("--port"); info.ArgumentList.Add(port.ToString());
        info.ArgumentList.Add("--offset"); info.ArgumentList.Add(offsetSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        var server = Process.Start(info);
        servers.Add(server);
        server.StandardOutput.ReadLine();
        return "http://127.0.0.1:" + port;
    }

    /// <summary>Runs the game with the commands (quit at their end) and returns all it printed.</summary>
    public string Run(string commands, string proxy = null)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        info.ArgumentList.Add(Build("example", "Example.dll"));
        info.Environment["XDG_CONFIG_HOME"] = Prefs;
        foreach (var name in new[] { "http_proxy", "HTTP_PROXY", "https_proxy", "HTTPS_PROXY", "all_proxy", "ALL_PROXY", "no_proxy", "NO_PROXY" })
            info.Environment.Remove(name);
        if (proxy != null) info.Environment["http_proxy"] = proxy;
        using var process = Process.Start(info);
        var output = new StringBuilder();
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        process.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
        process.StandardInput.Close();
        if (!process.WaitForExit(600_000)) process.Kill(true);
        process.WaitForExit();
        lock (output) return output.ToString();
    }

    public void Dispose()
    {
        foreach (var server in servers) { try { server.Kill(true); } catch (InvalidOperationException) { } }
        Directory.Delete(Prefs, true);
    }

    /// <summary>The text an object shows in a 'show' listing, the last time it was listed.</summary>
    public static string Shown(string output, string pathEnd)
    {
        string found = null;
        foreach (var line in output.Split('\n'))
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            if (colon > 0 && line.Substring(0, colon).EndsWith(pathEnd)) found = line.Substring(colon + 2).TrimEnd('\r');
        }
        return found;
    }

    /// <summary>Fails when the game logged an exception.</summary>
    public static void NoException(string output)
    {
        Xunit.Assert.DoesNotContain("Exception", output);
    }
}
