// Stand-in for the game's HTTP server (game.example:8090) and its file CDN (cdn.example); not the real servers' code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace StandInServer
{
	/// <summary>A minimal HTTP/1.1 server on 127.0.0.1 that takes proxy-form (absolute-form) requests.</summary>
	public class Server
	{
		public const string SignSalt = "SIGN_SALT_PLACEHOLDER";   // the salt GameServer.HttpPost appends before hashing
		static readonly string[] CdnHosts = { "cdn.example", "dl.game.example" };
		static readonly string[] ApiHosts = { "game.example", "127.0.0.1", "localhost" };   // GameServer.BASE_URL's host, or the stand-in itself
		const string CdnRoot = "/_public/shinFile/shin/";

		public Store Store { get; private set; }
		public int Port { get; private set; }
		readonly string resourcesDir;
		TcpListener listener;
		readonly ConcurrentDictionary<TcpClient, bool> clients = new ConcurrentDictionary<TcpClient, bool>();

		/// <param name="dataDir">folder of notices.json, codes.json, newuser.json and prizes.json (default: found next to the binary or in stubs/GameServer/data)</param>
		/// <param name="resourcesDir">the repo's Resources folder (default: found next to the binary or in a parent folder)</param>
		public Server(string dataDir = null, string resourcesDir = null)
		{
			Store = new Store(dataDir ?? Path.GetDirectoryName(FindUp(Path.Combine("data", "codes.json"), Path.Combine("stubs", "GameServer", "data", "codes.json")) ?? "data/codes.json"));
			this.resourcesDir = resourcesDir;
		}

		/// <summary>Binds 127.0.0.1:port (0 = a free port) and serves on background threads; returns the bound port.</summary>
		public int Start(int port = 0)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true, Name = "StandInServer" }.Start();
			return Port;
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Stop();
			listener = null;
			foreach (TcpClient c in clients.Keys) c.Close();
		}

		void AcceptLoop()
		{
			TcpListener l = listener;
			while (true)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); }
				catch (Exception) { return; }
				clients[c] = true;
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient client)
		{
			try
			{
				using (client)
				{
					NetworkStream ns = client.GetStream();
					Stream s = new BufferedStream(ns);   // reads are buffered; answers go straight to the socket
					while (ServeOne(s, ns)) { }
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
			catch (Exception e) { Console.WriteLine("stand-in server: connection dropped: " + e.Message); }
			finally { clients.TryRemove(client, out _); }
		}

		/// <summary>Reads one request and answers it; false when the connection is to be closed.</summary>
		bool ServeOne(Stream s, Stream o)
		{
			string line = ReadLine(s);
			if (line == null) return false;
			if (line.Length == 0) return true;
			string[] parts = line.Split(' ');
			if (parts.Length != 3) { Write(o, line, 400, "text/plain", Encoding.ASCII.GetBytes("bad request"), false); return false; }
			string method = parts[0], target = parts[1], version = parts[2];
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (string h = ReadLine(s); !string.IsNullOrEmpty(h); h = ReadLine(s))
			{
				int colon = h.IndexOf(':');
				if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
			}
			string conn = Header(headers, "Connection") + "," + Header(headers, "Proxy-Connection");
			bool keepAlive = version == "HTTP/1.1" ? !conn.Contains("close", StringComparison.OrdinalIgnoreCase) : conn.Contains("keep-alive", StringComparison.OrdinalIgnoreCase);
			if (Header(headers, "Expect").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
			{
				byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				o.Write(cont, 0, cont.Length);
			}
			byte[] body = ReadBody(s, headers);

			string host, path, query;
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Uri u = new Uri(target);
				host = u.Host; path = Uri.UnescapeDataString(u.AbsolutePath); query = u.Query.TrimStart('?');
			}
			else
			{
				host = Header(headers, "Host").Split(':')[0];
				int q = target.IndexOf('?');
				path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
				query = q < 0 ? "" : target.Substring(q + 1);
				target = "http://" + Header(headers, "Host") + target;
			}

			int status; string type; byte[] reply;
			if (Array.IndexOf(CdnHosts, host.ToLowerInvariant()) >= 0)
			{
				Cdn(method, path, out status, out type, out reply);
			}
			else if (Array.IndexOf(ApiHosts, host.ToLowerInvariant()) >= 0)
			{
				var fields = ParseForm(query);
				fields.AddRange(ParseBody(body, Header(headers, "Content-Type")));
				status = Api(path.Trim('/'), fields, out string json);
				type = "application/json; charset=utf-8";
				reply = Encoding.UTF8.GetBytes(json);
			}
			else
			{
				// Any other host (e.g. the fixed image IP in the rank views) is not served.
				status = 404; type = "text/plain"; reply = Encoding.ASCII.GetBytes("not found");
			}
			Write(o, method + " " + target, status, type, method == "HEAD" ? null : reply, keepAlive, reply.Length);
			return keepAlive;
		}

		void Cdn(string method, string path, out int status, out string type, out byte[] reply)
		{
			status = 404; type = "text/plain"; reply = Encoding.ASCII.GetBytes("not found");
			if (method != "GET" && method != "HEAD") { status = 405; reply = Encoding.ASCII.GetBytes("method not allowed"); return; }
			// A bundle under the root is missing art: a small placeholder body (the engine stand-in's
			// bundle gives the host's prefabs and blank textures).
			if (path.StartsWith(CdnRoot) && path.EndsWith(".assetbundle", StringComparison.OrdinalIgnoreCase))
			{
				status = 200; type = "application/octet-stream"; reply = Encoding.ASCII.GetBytes("placeholder bundle");
				return;
			}
			if (path == CdnRoot + "assets.csv")
			{
				string file = resourcesDir != null ? Path.Combine(resourcesDir, "Text", "assets.txt") : FindUp(Path.Combine("Resources", "Text", "assets.txt"));
				if (file != null && File.Exists(file))
				{
					status = 200; type = "text/csv; charset=utf-8"; reply = File.ReadAllBytes(file);
				}
			}
		}

		/// <summary>Checks GameServer.HttpPost's sign (MD5 of the other fields' values in order, plus the salt), then runs the endpoint.</summary>
		int Api(string path, List<KeyValuePair<string, string>> fields, out string json)
		{
			var values = new StringBuilder();
			string sign = null;
			foreach (var f in fields)
			{
				if (f.Key == "sign") sign = f.Value;
				else values.Append(f.Value);
			}
			// The analytics post (log/add) is checked only when it carries a sign.
			if ((sign != null || path != "log/add") && sign != Md5(values + SignSalt))
			{
				json = Store.ToJson(new Dictionary<string, object> { { "result", "sign error" }, { "resultMsg", "sign error" } });
				return 403;
			}
			var form = new Dictionary<string, string>();
			foreach (var f in fields) form[f.Key] = f.Value;
			return Store.Handle(path, form, out json);
		}

		public static string Md5(string s)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		static void Write(Stream s, string what, int status, string type, byte[] body, bool keepAlive, int length = -1)
		{
			if (length < 0) length = body == null ? 0 : body.Length;
			string reason = status == 200 ? "OK" : status == 403 ? "Forbidden" : status == 404 ? "Not Found" : status == 405 ? "Method Not Allowed" : "Bad Request";
			string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + length
				+ "\r\nConnection: " + (keepAlive ? "keep-alive" : "close") + "\r\n\r\n";
			var all = new MemoryStream();
			all.Write(Encoding.ASCII.GetBytes(head));
			if (body != null) all.Write(body, 0, body.Length);
			s.Write(all.GetBuffer(), 0, (int)all.Length);   // one write, so head and body leave together
			Console.WriteLine(what + " " + status);
		}

		static string Header(Dictionary<string, string> headers, string name)
		{
			return headers.TryGetValue(name, out string v) ? v : "";
		}

		static string ReadLine(Stream s)
		{
			var sb = new StringBuilder();
			int b;
			while ((b = s.ReadByte()) >= 0)
			{
				if (b == '\n') return sb.ToString().TrimEnd('\r');
				sb.Append((char)b);
			}
			return sb.Length > 0 ? sb.ToString() : null;
		}

		static byte[] ReadBody(Stream s, Dictionary<string, string> headers)
		{
			if (Header(headers, "Transfer-Encoding").Contains("chunked", StringComparison.OrdinalIgnoreCase))
			{
				var ms = new MemoryStream();
				while (true)
				{
					int size = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16);
					if (size == 0) { while (!string.IsNullOrEmpty(ReadLine(s))) { } return ms.ToArray(); }
					byte[] chunk = new byte[size];
					s.ReadExactly(chunk, 0, size);
					ms.Write(chunk, 0, size);
					ReadLine(s);
				}
			}
			int.TryParse(Header(headers, "Content-Length"), out int len);
			byte[] body = new byte[len];
			s.ReadExactly(body, 0, len);
			return body;
		}

		static List<KeyValuePair<string, string>> ParseForm(string s)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
				list.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(k), WebUtility.UrlDecode(v)));
			}
			return list;
		}

		static List<KeyValuePair<string, string>> ParseBody(byte[] body, string contentType)
		{
			string text = Encoding.UTF8.GetString(body);
			int bi = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || bi < 0) return ParseForm(text);
			var list = new List<KeyValuePair<string, string>>();
			string boundary = "--" + contentType.Substring(bi + 9).Split(';')[0].Trim('"', ' ');
			foreach (string part in text.Split(boundary))
			{
				int split = part.IndexOf("\r\n\r\n");
				int ni = part.IndexOf(" name=", StringComparison.OrdinalIgnoreCase);
				if (split < 0 || ni < 0 || ni > split) continue;
				string name = part.Substring(ni + 6, split - ni - 6).Split(';', '\r')[0].Trim().Trim('"');
				string value = part.Substring(split + 4);
				list.Add(new KeyValuePair<string, string>(name, value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value));
			}
			return list;
		}

		/// <summary>Finds a file by relative path next to the binary, the working folder, or any of their parent folders.</summary>
		static string FindUp(params string[] relatives)
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					foreach (string rel in relatives)
					{
						string p = Path.Combine(d.FullName, rel);
						if (File.Exists(p)) return p;
					}
				}
			}
			return null;
		}
	}
}
