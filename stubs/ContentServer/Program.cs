// Stand-in for the game's content server: serves stage zips, script versions, the system notice
// and talk voices from a folder of plain files on 127.0.0.1.
//
// Usage: mono ContentServer.exe [port] [contentDir] (port 8765 and the "content" folder beside
// the exe by default). Logs one line per request. Runs until killed.
//
// The engine stand-in sends every web request here (CONTENT_SERVER) with its path and query, so
// routes are matched on the end of the path, whatever prefix the game's fixed URL has:
//   .../stage_download/<chara>/<stageID>.zip
//       a zip of content/stage_download/<chara>/<stageID>/, entries under "<stageID>/".
//   .../html/json/<chara>/getScript.php?stageID=<stageID>
//       [{"stageID":"A0010","version":"1.0.0"}]: the version is value1 of the VERSION row of that
//       stage's script.csv, as a string, compared by the game with the one it stored.
//   .../html/json/getSystem.php
//       the file content/html/json/getSystem.json as it is, {"version":..,"message":..,"url":..}
//       (AppDelegate's alertversion, alertmsg, alerturl); none is shipped, so no notice.
//   .../talk_download/<chara>/<name>.mp3
//       content/talk_download/<chara>/<name>.mp3, or else a blank mp3 (an empty ID3 tag).
//   anything else: 404.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ContentServer
{
    public static class Program
    {
        /// <summary>An empty ID3v2.3 tag: a valid mp3 file with no audio frames.</summary>
        static readonly byte[] BlankMp3 = { 0x49, 0x44, 0x33, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        static readonly Regex StageZipRoute = new Regex(@"/stage_download/([^/]+)/([^/]+)\.zip$");
        static readonly Regex ScriptVersionRoute = new Regex(@"/html/json/([^/]+)/getScript\.php$");
        static readonly Regex SystemRoute = new Regex(@"/html/json/getSystem\.php$");
        static readonly Regex TalkRoute = new Regex(@"/talk_download/([^/]+)/([^/]+)\.mp3$");

        static string contentDir;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            contentDir = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content");
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("ContentServer listening on 127.0.0.1:" + port + " serving " + contentDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string type;
                byte[] body = Route(ctx.Request.Url.AbsolutePath, ctx.Request.QueryString["stageID"], out type);
                ctx.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    ctx.Response.ContentType = type;
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                ctx.Response.Close();
                Console.WriteLine("{0} {1} -> {2}", ctx.Request.HttpMethod, ctx.Request.Url.PathAndQuery, ctx.Response.StatusCode);
            }
        }

        /// <summary>The body for a path, or null (404).</summary>
        static byte[] Route(string path, string stageID, out string type)
        {
            type = "application/json; charset=utf-8";
            Match m;
            if ((m = StageZipRoute.Match(path)).Success)
            {
                string dir = Path.Combine(contentDir, "stage_download", m.Groups[1].Value, m.Groups[2].Value);
                type = "application/zip";
                return Directory.Exists(dir) ? ZipFolder(dir, m.Groups[2].Value) : null;
            }
            if ((m = ScriptVersionRoute.Match(path)).Success && !string.IsNullOrEmpty(stageID))
            {
                string csv = Path.Combine(contentDir, "stage_download", m.Groups[1].Value, stageID, "script.csv");
                if (!File.Exists(csv)) return null;
                string version = File.ReadAllLines(csv).Select(l => l.Split(',')).Where(c => c.Length > 1 && c[0] == "VERSION").Select(c => c[1]).FirstOrDefault() ?? "";
                return Encoding.UTF8.GetBytes("[{\"stageID\":\"" + stageID + "\",\"version\":\"" + version + "\"}]");
            }
            if (SystemRoute.IsMatch(path))
            {
                string file = Path.Combine(contentDir, "html", "json", "getSystem.json");
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            if ((m = TalkRoute.Match(path)).Success)
            {
                string file = Path.Combine(contentDir, "talk_download", m.Groups[1].Value, m.Groups[2].Value + ".mp3");
                type = "audio/mpeg";
                return File.Exists(file) ? File.ReadAllBytes(file) : BlankMp3;
            }
            return null;
        }

        static byte[] ZipFolder(string dir, string stageID)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                        zip.CreateEntryFromFile(f, stageID + "/" + f.Substring(dir.Length + 1).Replace(Path.DirectorySeparatorChar, '/'));
                return ms.ToArray();
            }
        }
    }
}
