// Stand-in for the game's own web servers (update, news, balance and licence checks); not the real servers.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Minimal HTTP/1.1 server on 127.0.0.1 that the game reaches as its HTTP proxy. One request per connection.
/// </summary>
public class GameServer
{
    readonly GameRoutes routes;
    TcpListener listener;

    public string DataDir { get; private set; }

    public GameServer(string dataDir)
    {
        DataDir = Path.GetFullPath(dataDir);
        routes = new GameRoutes(DataDir);
    }

    /// <summary>The data folder beside the project (stubs/Server/data), else "data" beside the assembly.</summary>
    public static string DefaultDataDir
    {
        get
        {
            string projectDir = typeof(GameServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Where(a => a.Key == "ServerProjectDir").Select(a => a.Value).FirstOrDefault();
            string dir = projectDir == null ? null : Path.Combine(projectDir, "data");
            return dir != null && Directory.Exists(dir) ? dir : Path.Combine(AppContext.BaseDirectory, "data");
        }
    }

    /// <summary>Starts listening; port 0 picks a free port. Returns the port in use.</summary>
    public int Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        TcpListener own = listener;
        Task.Run(() => AcceptLoop(own));
        return ((IPEndPoint)own.LocalEndpoint).Port;
    }

    public void Stop()
    {
        if (listener != null)
            listener.Stop();
        listener = null;
    }

    async Task AcceptLoop(TcpListener own)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await own.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                string head = ReadHead(stream);
                int eol = head.IndexOf('\n');
                ProxyRequest r = ProxyRequest.Parse(eol < 0 ? head : head.Substring(0, eol));
                if (r == null)
                    Send(stream, 400, "Bad Request", "bad request");
                else
                {
                    string body = routes.Handle(r);
                    if (body == null)
                        Send(stream, 404, "Not Found", "not found");
                    else
                        Send(stream, 200, "OK", body);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("request failed: " + e.Message);
            }
        }
    }

    /// <summary>Reads the request line and headers (up to the blank line, at most 64 KiB).</summary>
    static string ReadHead(Stream stream)
    {
        MemoryStream buf = new MemoryStream();
        byte[] one = new byte[1];
        int newlines = 0;
        while (buf.Length < 65536 && stream.Read(one, 0, 1) == 1)
        {
            buf.WriteByte(one[0]);
            if (one[0] == '\n')
            {
                if (++newlines == 2)
                    break;
            }
            else if (one[0] != '\r')
                newlines = 0;
        }
        return Encoding.UTF8.GetString(buf.ToArray());
    }

    static void Send(Stream stream, int code, string reason, string body)
    {
        byte[] data = Encoding.UTF8.GetBytes(body);
        string head = "HTTP/1.1 " + code + " " + reason + "\r\n"
            + "Content-Type: text/plain; charset=utf-8\r\n"
            + "Content-Length: " + data.Length + "\r\n"
            + "Connection: close\r\n\r\n";
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(data);
        stream.Flush();
    }
}
