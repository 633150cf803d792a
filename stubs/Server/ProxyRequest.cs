// Stand-in for the game's own web servers (update, news, balance and licence checks); not the real servers.
using System;
using System.Collections.Generic;

/// <summary>
/// One parsed request line. Accepts the absolute form a proxy sees ("GET http://host/path?q HTTP/1.1")
/// and the origin form ("GET /path?q HTTP/1.1"); the host is ignored. Lenient: the target may hold raw spaces.
/// </summary>
public class ProxyRequest
{
    public string Path = "/";
    public string[] Segments = new string[0];
    public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public string RawQuery = "";

    public static ProxyRequest Parse(string requestLine)
    {
        ProxyRequest r = new ProxyRequest();
        string line = requestLine.Trim();
        int first = line.IndexOf(' ');
        if (first < 0)
            return null;
        string target = line.Substring(first + 1);
        int last = target.LastIndexOf(' ');
        if (last >= 0 && target.Substring(last + 1).StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase))
            target = target.Substring(0, last);
        target = target.Trim();

        int scheme = target.IndexOf("://", StringComparison.Ordinal);
        if (scheme > 0 && !target.StartsWith("/"))
        {
            int slash = target.IndexOfAny(new[] { '/', '?' }, scheme + 3);
            target = slash < 0 ? "/" : target.Substring(slash);
        }

        int q = target.IndexOf('?');
        r.Path = Decode(q < 0 ? target : target.Substring(0, q), false);
        if (!r.Path.StartsWith("/"))
            r.Path = "/" + r.Path;
        r.Segments = r.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        r.RawQuery = q < 0 ? "" : target.Substring(q + 1);
        foreach (string pair in r.RawQuery.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = Decode(eq < 0 ? pair : pair.Substring(0, eq), true);
            string value = eq < 0 ? "" : Decode(pair.Substring(eq + 1), true);
            if (!r.Query.ContainsKey(key))
                r.Query[key] = value;
        }
        return r;
    }

    public string Get(string key, string def)
    {
        string v;
        return Query.TryGetValue(key, out v) ? v : def;
    }

    /// <summary>Percent-decodes, leaving malformed escapes as they are; '+' means space in queries.</summary>
    static string Decode(string s, bool plusIsSpace)
    {
        if (plusIsSpace)
            s = s.Replace('+', ' ');
        try
        {
            return Uri.UnescapeDataString(s);
        }
        catch (Exception)
        {
            return s;
        }
    }
}
