// Stand-in for the cross-promotion server: ads.php names the next promoted game in turn, and GETs serve blank banner PNGs.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public class PromoServer : IDisposable {
	static readonly string[] games = { "com.example.citydriver", "com.example.bikeracing", "com.example.truckparking" };
	readonly HttpListener listener = new HttpListener ();
	int next;
	public readonly string Url;

	public PromoServer (int port) {
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add (Url);
		listener.Start ();
		Task.Run (Serve);
	}

	public static int FreePort () {
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		var port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		return port;
	}

	async Task Serve () {
		while (listener.IsListening) {
			var context = await listener.GetContextAsync ();
			var request = context.Request;
			byte[] body = null;
			if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/ads.php") {
				var form = HttpUtility.ParseQueryString (new StreamReader (request.InputStream).ReadToEnd ());
				if (form["package"] != null && form["platform"] != null)
					body = JsonSerializer.SerializeToUtf8Bytes (new {
						packageName = games[next++ % games.Length],
						mainMenuAdLink = Url + "menu.png",
						subMenuHorozontalAdLink = Url + "submenu.png",
						subMenuVerticalAdLink = Url + "vertical.png",
						popUpMenuAdLink = Url + "popup.png",
						quitMenuAdLink = Url + "quit.png"
					});
			} else if (request.HttpMethod == "GET") {
				var file = Path.Combine (AppContext.BaseDirectory, "banners", Path.GetFileName (request.Url.AbsolutePath));
				if (File.Exists (file))
					body = File.ReadAllBytes (file);
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body != null)
				context.Response.OutputStream.Write (body);
			context.Response.Close ();
		}
	}

	public void Dispose () {
		listener.Close ();
	}
}
