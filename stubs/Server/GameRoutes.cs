// Stand-in for the game's own web servers (update, news, balance and licence checks); not the real servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Answers the game's requests from the files in the data folder. Every method returns the reply body,
/// or null when nothing matches (404).
/// </summary>
public class GameRoutes
{
    readonly string dataDir;
    readonly object fileLock = new object();

    public GameRoutes(string dataDir)
    {
        this.dataDir = dataDir;
    }

    public string Handle(ProxyRequest r)
    {
        string[] s = r.Segments;
        if (s.Length != 3)
            return null;
        string route = (s[0] + "/" + s[1]).ToLowerInvariant();
        switch (route)
        {
            case "games/check": return CheckVersion(r);
            case "games/news": return string.Join("\n", ReadLines("news.txt"));
            case "be/update": return BalanceUpdate(r);
            case "be/submit": return SubmitReport(r, s[2]);
            case "licenses/check": return "NO|" + string.Join("\n", ReadLines("license.txt")).Replace('|', '/');
            default: return null;
        }
    }

    /// <summary>"&lt;newest&gt; &lt;giid&gt; &lt;download url&gt;"; a game at or past the newest version gets its own version back.</summary>
    string CheckVersion(ProxyRequest r)
    {
        string newest = "0", url = "";
        foreach (string line in ReadLines("versions.txt"))
        {
            string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length >= 2 && IsVersion(p[0]) && CompareVersions(p[0], newest) > 0)
            {
                newest = p[0];
                url = p[1];
            }
        }
        string sent = r.Get("version", "").Trim();
        string answer = IsVersion(sent) && CompareVersions(sent, newest) >= 0 ? sent : newest;

        long giid;
        if (!long.TryParse(r.Get("giid", "0").Trim(), out giid) || giid <= 0)
            giid = IssueGiid();
        return answer + " " + giid + " " + url;
    }

    /// <summary>Next id = highest id in giids.txt + 1, appended to the file so it survives restarts.</summary>
    long IssueGiid()
    {
        lock (fileLock)
        {
            string path = Path.Combine(dataDir, "giids.txt");
            long max = 0, id;
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (long.TryParse(line.Split(' ')[0], out id) && id > max)
                        max = id;
            File.AppendAllText(path, (max + 1) + " " + DateTime.UtcNow.ToString("o") + "\n");
            return max + 1;
        }
    }

    /// <summary>"&lt;md5&gt; &lt;buildId&gt;|&lt;data&gt;" as VersionCheck.GetUpdatedBalanceData checks it.</summary>
    string BalanceUpdate(ProxyRequest r)
    {
        List<string> lines = ReadLines("balance.txt").Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        int build;
        string buildId = lines.Count > 0 && int.TryParse(lines[0], out build) ? build.ToString() : "-1";
        string payload = buildId + "|" + string.Join("\n", lines.Skip(1));
        return Md5Hex(r.Get("giid", "0") + "|" + payload + "|" + "GetPrefAsString") + " " + payload;
    }

    string SubmitReport(ProxyRequest r, string gameId)
    {
        string fields = string.Join("\t", r.Query.Select(kv => kv.Key + "=" + kv.Value.Replace("\t", " ").Replace("\n", " ")));
        lock (fileLock)
            File.AppendAllText(Path.Combine(dataDir, "submissions.log"), DateTime.UtcNow.ToString("o") + "\tgame=" + gameId + "\t" + fields + "\n");
        Console.WriteLine("balance report: game " + gameId + ", giid " + r.Get("giid", "?") + ", version " + r.Get("version", "?"));
        return "OK";
    }

    /// <summary>Lines of a data file without '\r' and without '#' comment lines; trailing blank lines dropped.</summary>
    List<string> ReadLines(string file)
    {
        string path = Path.Combine(dataDir, file);
        List<string> lines = File.Exists(path)
            ? File.ReadAllLines(path, Encoding.UTF8).Where(l => !l.StartsWith("#")).ToList()
            : new List<string>();
        while (lines.Count > 0 && lines[lines.Count - 1].Trim().Length == 0)
            lines.RemoveAt(lines.Count - 1);
        return lines;
    }

    public static bool IsVersion(string v)
    {
        return v.Length > 0 && v.All(c => char.IsAsciiDigit(c) || c == '.') && !v.Split('.').Any(p => p.Length == 0);
    }

    /// <summary>Numeric, part by part: 1.0.10 &gt; 1.0.2, 1.1 == 1.1.0.</summary>
    public static int CompareVersions(string a, string b)
    {
        string[] pa = a.Split('.'), pb = b.Split('.');
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            long x, y;
            long.TryParse(i < pa.Length ? pa[i] : "0", out x);
            long.TryParse(i < pb.Length ? pb[i] : "0", out y);
            if (x != y)
                return x < y ? -1 : 1;
        }
        return 0;
    }

    public static string Md5Hex(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
