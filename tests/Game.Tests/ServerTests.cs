using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The game's server requests (update, news, balance data, licence) played against the stand-in server on a free port.</summary>
public class ServerTests : IDisposable {
	readonly TestGame game = new TestGame();
	readonly IWebProxy previousProxy = HttpClient.DefaultProxy;
	readonly TextWriter previousOut = Console.Out;
	readonly StringWriter output = new StringWriter();
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
	GameServer server;
	TcpListener fake;

	public ServerTests() {
		Console.SetOut(output); // Application.OpenURL prints "open URL <url>" here
	}

	public void Dispose() {
		game.Dispose(); // quits the game first, so no request is left in flight
		if (server != null) server.Stop();
		if (fake != null) fake.Stop();
		HttpClient.DefaultProxy = previousProxy;
		Console.SetOut(previousOut);
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}

	/// <summary>Starts the stand-in on a free port over a copy of its data (one file edited if given) and points the game at it.</summary>
	void Serve(string file = null, string text = null) {
		Directory.CreateDirectory(dataDir);
		foreach (string f in Directory.GetFiles(GameServer.DefaultDataDir)) File.Copy(f, Path.Combine(dataDir, Path.GetFileName(f)));
		if (file != null) File.WriteAllText(Path.Combine(dataDir, file), text);
		server = new GameServer(dataDir);
		Proxy(server.Start(0));
	}

	static void Proxy(int port) {
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
	}

	/// <summary>Loads the menu scene again (a later start: the preferences are kept) and waits for its main menu.</summary>
	void Restart() {
		Application.LoadLevel("Main Menu");
		game.Do("frames 2"); // the load, then a frame drawn by the new scene
		game.Until(delegate { return game.Shows("button", "Options"); }, 300);
	}

	static string Pref(string name) { return GameConfig.instance.GetPrefAsString(name, ""); }

	[Fact]
	public void NewerVersionOnTheServerOffersTheUpdateAndOpensItsUrl() {
		Serve("versions.txt", "1.0.2 http://old.example/1.0.2\n9.9.9 http://updates.example/hordes-9.9.9\n");
		game.Boot();
		game.Until(delegate { return game.Shows("button", "Download Update!"); }, 30);
		game.Do("click Download Update!");
		Assert.Contains("open URL http://updates.example/hordes-9.9.9", output.ToString());
	}

	[Fact]
	public void NewsReachesTheNewsScreenAndCloseMarksItSeen() {
		Serve("news.txt", "Siege of the north gate tonight!\n");
		game.Boot();
		game.Until(delegate { return game.Shows("label", "Siege of the north gate tonight!"); }, 30);
		game.Do("click Close");
		Assert.False(game.Shows("label", "Siege of the north gate"));
		Assert.Equal("1", Pref("MOTDSeen"));
		Restart(); // the next start gets the same news: it stays hidden until News is clicked
		Assert.False(game.Shows("label", "Siege of the north gate"), game.Do("show"));
		game.Do("click News");
		Assert.True(game.Shows("label", "Siege of the north gate tonight!"), game.Do("show"));
	}

	[Fact]
	public void BalanceDataIsStoredAndReadIntoPropertiesOnTheNextLevelLoad() {
		Serve("balance.txt", "41\nBalanceTest.Gold=777\n");
		// On the first start the update check hands out a GIID while the balance reply, signed for the GIID sent, is on its way.
		game.Boot();
		game.Until(delegate { return Pref("bd") != ""; }, 30);
		Assert.Equal("41", Pref("bi"));
		Assert.Equal("BalanceTest.Gold=777", Pref("bd"));
		Restart();
		Assert.Equal("777", Properties.instance.Get("BalanceTest.Gold"));
	}

	[Fact]
	public void BalanceDataWithAWrongChecksumIsIgnored() {
		// The stand-in always signs its reply correctly, so a tiny listener of our own answers the balance request
		// with a body in the server's format whose md5 is wrong; every other request gets a 404.
		fake = new TcpListener(IPAddress.Loopback, 0);
		fake.Start();
		TcpListener own = fake;
		Task.Run(delegate { Answer(own, "/be/update/", "0123456789abcdef0123456789abcdef 41|BalanceTest.Gold=666"); });
		Proxy(((IPEndPoint) fake.LocalEndpoint).Port);
		game.Boot();
		game.Do("frames 10");
		Assert.Equal("", Pref("bd"));
		Assert.Equal("", Pref("bi"));
		Restart();
		Assert.Equal("BalanceTest.Gold", Properties.instance.Get("BalanceTest.Gold")); // not found: the name comes back
	}

	/// <summary>One request per connection: the body for a request line holding the path, else 404.</summary>
	static void Answer(TcpListener listener, string path, string body) {
		try {
			while (true) {
				using (TcpClient client = listener.AcceptTcpClient()) {
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string request = reader.ReadLine() ?? "";
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					bool match = request.Contains(path);
					byte[] data = Encoding.UTF8.GetBytes(match ? body : "not found");
					byte[] head = Encoding.ASCII.GetBytes((match ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
						+ "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(data, 0, data.Length);
				}
			}
		} catch (Exception) {
			// stopped
		}
	}

	[Fact]
	public void LicenceSubmittedFromTheRegisterScreenShowsTheRefusalAndStaysUnlicensed() {
		Serve();
		game.Boot();
		// This copy is licensed (DistributionPolicy.useInternalDRM is false); the menu's own debug flag gives its unlicensed branch.
		((MiscMenuGUI) UnityEngine.Object.FindObjectOfType(typeof(MiscMenuGUI))).debugFakeUnregistered = true;
		game.Do("frames 1");
		game.Do("click Register");
		game.Do("type me@example.com");
		game.Do("click Submit");
		game.Until(delegate { return game.Shows("label", "The server says:"); }, 30);
		Assert.True(game.Shows("label", "The server says: Registration is not available: the game's licence server has been retired"), game.Do("show"));
		Assert.Equal("", Pref("LK"));
		Assert.Equal("", Pref("CS"));
		Assert.False(VersionCheck.instance.GetLicensingResponse().isOk);
	}

	[Fact]
	public void WithNoServerRunningTheMenuStillWorks() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint) probe.LocalEndpoint).Port;
		probe.Stop(); // a free port nothing listens on
		Proxy(port);
		game.Boot();
		game.Do("frames 10");
		Assert.False(game.Shows("button", "Download Update!"), game.Do("show"));
		game.Do("click High Scores");
		game.Until(delegate { return game.Shows("button", "Cancel [esc]"); }, 10);
		Assert.False(game.Shows("button", "Options"));
		game.Do("click Cancel [esc]");
		game.Until(delegate { return game.Shows("button", "Options"); }, 10);
		game.Do("click Options");
		game.Until(delegate { return game.Shows("button", "Done"); }, 10);
		game.Do("click Done");
		game.Until(delegate { return game.Shows("button", "Options"); }, 10);
		Assert.Equal("", Pref("MOTD"));
	}
}
