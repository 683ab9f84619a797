using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the Player does, on one save folder for the whole test run (the game reads
/// its folders once), with the content server stand-in on a free port serving a copy of its
/// content.
/// </summary>
public static class Play
{
    public static readonly string SaveDir = Path.Combine(Path.GetTempPath(), "typing-save-" + System.Diagnostics.Process.GetCurrentProcess().Id);
    public static readonly string ContentDir = Path.Combine(Path.GetTempPath(), "typing-content-" + System.Diagnostics.Process.GetCurrentProcess().Id);

    static Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content"), ContentDir);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        new Thread(() => ContentServer.Program.Main(new[] { port.ToString(), ContentDir })) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("CONTENT_SERVER", "http://127.0.0.1:" + port);
        for (int i = 0; i < 50 && new WWW("http://x/none").error != "404 Not Found"; i++) Thread.Sleep(100);
    }

    static void Copy(string from, string to)
    {
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, f.Substring(from.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(f, target, true);
        }
    }

    /// <summary>A first launch: no save, the network up, the stand-ins as new.</summary>
    public static Player Fresh()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
        File.Delete(Path.Combine(ContentDir, "html/json/getSystem.json"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        return Player.Boot();
    }

    /// <summary>A fresh player past the tutorial, on Home.</summary>
    public static Player Home()
    {
        Player p = Fresh();
        for (int i = 0; i < 5; i++) p.Run("call HomeViewController touchesBegan");
        p.TakeLog();
        return p;
    }

    /// <summary>The text shown on the object at that path (as `screen` prints it).</summary>
    public static string Text(this Player p, string path)
    {
        string line = p.Run("screen").Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
        return line == null ? null : line.Substring(path.Length + 2).TrimEnd('\r');
    }
}
