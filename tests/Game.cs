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
    /// <summary>The file the game keeps its saved settings in.</summary>
    public string PrefsFile { get { return Path.Combine(Prefs, "unity3d/DefaultCompany/Game/prefs"); } }
    readonly List<Process> servers = new List<Process>();

    /// <summary>Starts the time server replacement with an offset; returns its proxy URL.</summary>
    public string TimeServer(double offsetSeconds)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        info.ArgumentList.Add(Build("stubs/TimeServer", "TimeServer.dll"));
        info.ArgumentList.Add("--port"); info.ArgumentList.Add("0");
        info.ArgumentList.Add("--offset"); info.ArgumentList.Add(offsetSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        var server = Process.Start(info);
        servers.Add(server);
        string ready = server.StandardOutput.ReadLine();
        return "http://" + ready.Split(' ')[3].TrimEnd(',');
    }

    /// <summary>
    /// Runs the game with the commands and returns all it printed: at their end it quits, or, with
    /// kill, the process is killed once the last command has run (so only what it saved by itself stays).
    /// </summary>
    public string Run(string commands, string proxy = null, bool kill = false)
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
        commands = commands.Replace("\r", "");
        if (kill)
        {
            process.StandardInput.Write(commands + "\nshow Canvas\n");
            process.StandardInput.Flush();
            var deadline = DateTime.Now.AddMinutes(10);
            while (DateTime.Now < deadline && !process.HasExited)
            {
                lock (output) if (output.ToString().Contains("> show Canvas")) break;
                Thread.Sleep(100);
            }
            Thread.Sleep(300);
            process.Kill(true);
        }
        else
        {
            process.StandardInput.Write(commands + "\nquit\n");
            process.StandardInput.Close();
        }
        if (!process.WaitForExit(600_000)) process.Kill(true);
        process.WaitForExit();
        lock (output) return output.ToString();
    }

    public void Dispose()
    {
        foreach (var server in servers) { try { server.Kill(true); } catch (InvalidOperationException) { } }
        Directory.Delete(Prefs, true);
    }

    /// <summary>What the game printed after the n-th echo of the command, up to the next command.</summary>
    public static string Block(string output, string command, int occurrence = 1)
    {
        var lines = output.Replace("\r", "").Split('\n');
        var block = new List<string>();
        int seen = 0;
        bool inside = false;
        foreach (var line in lines)
        {
            if (line.StartsWith("> "))
            {
                if (inside) break;
                if (line == "> " + command && ++seen == occurrence) inside = true;
                continue;
            }
            if (inside) block.Add(line);
        }
        Xunit.Assert.True(seen >= occurrence, "no command " + command);
        return string.Join("\n", block);
    }

    /// <summary>The text of the listed object whose path ends with pathEnd, or null when it is not listed.</summary>
    public static string Shown(string listing, string pathEnd)
    {
        foreach (var line in listing.Split('\n'))
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            if (colon > 0 && line.Substring(0, colon).EndsWith(pathEnd)) return line.Substring(colon + 2).Replace(" [click]", "");
        }
        return null;
    }

    /// <summary>The amount a money text such as "$ 1.31M" stands for (to its shown precision).</summary>
    public static double Money(string text)
    {
        text = text.Replace("$ ", "");
        int power = text.EndsWith("M") ? 6 : text.EndsWith("B") ? 9 : text.EndsWith("T") ? 12 : 0;
        return double.Parse(power > 0 ? text.Substring(0, text.Length - 1) : text) * Math.Pow(10, power);
    }

    /// <summary>Seconds in a time text such as 02:59:58.</summary>
    public static int Seconds(string time)
    {
        var parts = time.Split(':').Select(int.Parse).ToArray();
        return parts[0] * 3600 + parts[1] * 60 + parts[2];
    }

    /// <summary>Whether the listing has the object, and whether it takes clicks.</summary>
    public static bool Listed(string listing, string pathEnd, bool clickable = false)
    {
        foreach (var line in listing.Split('\n'))
        {
            string path = line.Replace(" [click]", "");
            int colon = path.IndexOf(": ", StringComparison.Ordinal);
            if (colon > 0) path = path.Substring(0, colon);
            if (path.EndsWith(pathEnd) && (!clickable || line.EndsWith(" [click]"))) return true;
        }
        return false;
    }

    /// <summary>Commands that take a new game through every tutorial track to its end.</summary>
    public const string FinishTutorial = @"wait 3
click ImgBlack
wait 0.5
click ImgBlack
wait 1
click BtnTarget
wait 3
click BtnTarget
wait 3
click BtnTarget
wait 3
click BtnTarget
wait 0.5
key F1
wait 1.5
click BtnTarget
wait 2
click BtnTarget
wait 1
click ImgBlack
wait 1.5
click BtnTarget
wait 1
click 3/Btn_Unlock
wait 1.5
click ImgBlack
click Btn_DoubleGrade
wait 0.2
click 1/Btn_Upgrade
wait 1.5
click BtnTarget
wait 2.5
click BtnTarget
wait 1.5
click Btn_DoubleGrade
click Btn_DoubleGrade
click Btn_DoubleGrade
click UIMilestoneListPanel/BtnClose
wait 1
click UIMilestonePanel/BtnClose
wait 1";

    /// <summary>Fails when the game logged an exception.</summary>
    public static void NoException(string output)
    {
        Xunit.Assert.DoesNotContain("Exception", output);
    }
}
