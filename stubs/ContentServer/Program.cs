// Stand-in for the game's content server: serves stage zips, script versions, the system notice and talk voices from a folder of plain files on 127.0.0.1.
//
// Usage:  mono ContentServer.exe [port] [contentDir]
//         port defaults to 8765; contentDir defaults to the "content" folder beside the exe
//         (the project copies content/** to the output folder).
//         Prints "ContentServer listening on http://127.0.0.1:<port>/ serving <dir>" once ready,
//         then one line per request: "<METHOD> <path+query> -> <status> (<bytes> bytes)".
//         Runs until killed.
//
// The game's URLs have fixed hosts (app.studio.example, app.story-server.example,
// app.voicehost.example ...); the engine stand-in sends every request here keeping path and query
// (CONTENT_SERVER=http://127.0.0.1:<port>). Routes are therefore matched on the END of the path,
// whatever prefix (/lovetyping/, /app/, ...) comes before it. Only GET and HEAD are answered.
//
// Routes:
//   .../stage_download/<chara>/<stageID>.zip
//       A zip made on the fly from content/stage_download/<chara>/<stageID>/ (every file, at any
//       depth). Entry names are "<stageID>/<relative path>" with '/' separators, e.g.
//       "A0010/script.csv"; files only, no directory entries. 404 if the folder is missing.
//       Content-Type: application/zip.
//
//   .../html/json/<chara>/getScript.php?stageID=<stageID>
//       The script version of a stage, as a JSON list holding one object (StageSelectController
//       reads it with MiniJSON as a List, takes the first element as a Dictionary and calls
//       dict["version"].ToString()):
//           [{"stageID":"A0010","version":"3"}]
//       "version" is always a JSON string, so the value reaches the game exactly as written in
//       the CSV (a number such as 1.0 would come back from MiniJSON as "1"). It is column 2
//       (value1) of the first row of content/stage_download/<chara>/<stageID>/script.csv whose
//       column 1 (script) is exactly "VERSION", e.g. the line "VERSION,3,,,,," gives "3"; the
//       file is split the way StagePlayController.loadingCSV does (lines, then ','), and the value
//       is not trimmed, because the game stores it untrimmed in tb_scriptversion when it plays the
//       VERSION row and compares the two strings exactly.
//       A stage whose script.csv has no VERSION row answers {"version":""} (the game never stores
//       a version for such a stage, so "" never forces a new download).
//       404 if stageID is missing or the stage folder or its script.csv does not exist.
//       Content-Type: application/json; charset=utf-8.
//
//   .../html/json/getSystem.php
//       The system notice: the file content/html/json/getSystem.json sent as is (bytes untouched),
//       404 if that file does not exist. None is shipped; a test or a person writes one to turn
//       the notice on. Its shape is one JSON object with three string fields:
//           {"version":"2","message":"New stages are out!","url":"https://app.studio.example/lovetyping/"}
//       version - identifies this notice (AppDelegate.alertversion; HomeViewController stores it
//                 in PlayerPrefs "key_localalert" once shown),
//       message - the text of the dialog (AppDelegate.alertmsg),
//       url     - opened when the player answers OK (AppDelegate.alerturl).
//       Read it with LitJson, e.g.
//           JsonData d = JsonMapper.ToObject(body);
//           alertversion = (string)d["version"]; alertmsg = (string)d["message"];
//           alerturl = (string)d["url"];
//       and set alertFlg when the notice is new (version differs from
//       MyPlayerPrefs.GetString("key_localalert")). A 404 means there is no notice.
//       Content-Type: application/json; charset=utf-8.
//
//   .../talk_download/<chara>/<name>.mp3
//       A talk voice (FreeModeViewController.game_start, talk mode, downloads it to
//       TALKVOICEDIR/<chara>/<name>.mp3). Served from content/talk_download/<chara>/<name>.mp3 when
//       that file exists; otherwise, for any name, a blank placeholder: the 10 bytes of an empty
//       ID3v2 tag ("ID3" 03 00 00 00 00 00 00), i.e. an mp3 file without audio. <name> may
//       contain '/'. Content-Type: audio/mpeg.
//
//   Anything else: 404 (empty body). Path segments "." / ".." or containing '\' are refused (404).

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
        static readonly Regex TalkRoute = new Regex(@"/talk_download/([^/]+)/(.+)\.mp3$");

        static string contentDir;

        public static int Main(string[] args)
        {
            int port = 8765;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ContentServer.exe [port] [contentDir]");
                return 2;
            }
            contentDir = args.Length > 1
                ? Path.GetFullPath(args[1])
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content");

            string prefix = string.Format("http://127.0.0.1:{0}/", port);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            try
            {
                listener.Start();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ContentServer: cannot listen on " + prefix + ": " + ex.Message);
                return 1;
            }
            Log("ContentServer listening on " + prefix + " serving " + contentDir);

            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception ex)
                {
                    Log("accept failed: " + ex.Message);
                    continue;
                }
                Handle(ctx);
            }
        }

        static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            string method = req.HttpMethod;
            string pathAndQuery = req.Url.PathAndQuery;
            int status;
            byte[] body;
            string type;
            try
            {
                if (method != "GET" && method != "HEAD")
                {
                    status = 404; body = new byte[0]; type = null;
                }
                else
                {
                    Route(Uri.UnescapeDataString(req.Url.AbsolutePath), req.QueryString["stageID"],
                          out status, out body, out type);
                }
            }
            catch (Exception ex)
            {
                Log("error: " + ex);
                status = 500; body = new byte[0]; type = null;
            }

            try
            {
                res.StatusCode = status;
                if (type != null) res.ContentType = type;
                res.ContentLength64 = body.Length;
                if (method != "HEAD" && body.Length > 0)
                    res.OutputStream.Write(body, 0, body.Length);
                res.OutputStream.Close();
            }
            catch (ObjectDisposedException)
            {
                // HttpListener already answered on its own (e.g. 411 for a POST without a body).
            }
            catch (Exception ex)
            {
                Log("write failed: " + ex.Message);
            }
            finally
            {
                try { res.Close(); } catch { }
            }
            Log(string.Format("{0} {1} -> {2} ({3} bytes)", method, pathAndQuery, status, body.Length));
        }

        static void Route(string path, string stageIdParam, out int status, out byte[] body, out string type)
        {
            status = 404; body = new byte[0]; type = null;
            Match m;

            if ((m = StageZipRoute.Match(path)).Success)
            {
                string chara = m.Groups[1].Value, stageID = m.Groups[2].Value;
                if (!SafeSegment(chara) || !SafeSegment(stageID)) return;
                string dir = Path.Combine(contentDir, "stage_download", chara, stageID);
                if (!Directory.Exists(dir)) return;
                body = ZipFolder(dir, stageID);
                status = 200; type = "application/zip";
                return;
            }

            if ((m = ScriptVersionRoute.Match(path)).Success)
            {
                string chara = m.Groups[1].Value, stageID = stageIdParam;
                if (!SafeSegment(chara) || string.IsNullOrEmpty(stageID) || !SafeSegment(stageID)) return;
                string csv = Path.Combine(contentDir, "stage_download", chara, stageID, "script.csv");
                if (!File.Exists(csv)) return;
                string version = ReadVersion(csv) ?? "";
                string json = "[{\"stageID\":" + JsonString(stageID) + ",\"version\":" + JsonString(version) + "}]";
                body = new UTF8Encoding(false).GetBytes(json);
                status = 200; type = "application/json; charset=utf-8";
                return;
            }

            if (SystemRoute.IsMatch(path))
            {
                string file = Path.Combine(contentDir, "html", "json", "getSystem.json");
                if (!File.Exists(file)) return;
                body = File.ReadAllBytes(file);
                status = 200; type = "application/json; charset=utf-8";
                return;
            }

            if ((m = TalkRoute.Match(path)).Success)
            {
                string chara = m.Groups[1].Value, name = m.Groups[2].Value;
                if (!SafeSegment(chara)) return;
                string[] parts = name.Split('/');
                foreach (string p in parts)
                    if (!SafeSegment(p)) return;
                string file = Path.Combine(Path.Combine(contentDir, "talk_download", chara),
                                           string.Join(Path.DirectorySeparatorChar.ToString(), parts) + ".mp3");
                body = File.Exists(file) ? File.ReadAllBytes(file) : (byte[])BlankMp3.Clone();
                status = 200; type = "audio/mpeg";
                return;
            }
        }

        static bool SafeSegment(string s)
        {
            return s.Length > 0 && s != "." && s != ".." && s.IndexOf('\\') < 0 && s.IndexOf('/') < 0
                && s.IndexOf('\0') < 0;
        }

        /// <summary>
        /// value1 (second column) of the first row whose first column is "VERSION", read the way
        /// StagePlayController.loadingCSV reads script.csv. Null when there is no such row.
        /// </summary>
        static string ReadVersion(string csvPath)
        {
            var reader = new StringReader(File.ReadAllText(csvPath));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] cols = line.Split(',');
                if (cols.Length > 1 && cols[0] == "VERSION")
                    return cols[1];
            }
            return null;
        }

        static byte[] ZipFolder(string dir, string stageID)
        {
            var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            string root = dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    foreach (string f in files)
                    {
                        string rel = f.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
                        zip.CreateEntryFromFile(f, stageID + "/" + rel, CompressionLevel.Optimal);
                    }
                }
                return ms.ToArray();
            }
        }

        static string JsonString(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }
}
