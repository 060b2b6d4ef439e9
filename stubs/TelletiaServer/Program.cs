// A stand-in for the Telletia web server, not the real one: serves a root folder on 127.0.0.1,
// lists folders (list.php), stores shared images (share) and keeps mails in an outbox (mail).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Fields = System.Collections.Generic.Dictionary<string, string>;
using Files = System.Collections.Generic.Dictionary<string, (string Name, byte[] Data)>;

public class TelletiaServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public string Root { get; }
	public int Port { get; }
	public string Url => "http://127.0.0.1:" + Port + "/";
	public string SharedFolder => Path.Combine(Root, "shared");
	public string Outbox => Path.Combine(Root, "outbox");

	public TelletiaServer(string root, int port)
	{
		Root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
		Port = port;
		listener.Prefixes.Add(Url);
	}

	// A free loopback port (HttpListener cannot bind port 0)
	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Start()
	{
		Directory.CreateDirectory(Root);
		listener.Start();
		Task.Run(Loop);
	}

	public void Stop()
	{
		if (listener.IsListening)
			listener.Close();
	}

	public void Dispose() => Stop();

	async Task Loop()
	{
		try
		{
			while (true)
			{
				var c = await listener.GetContextAsync();
				_ = Task.Run(() => Handle(c));
			}
		}
		catch (Exception)
		{
		}
	}

	void Handle(HttpListenerContext c)
	{
		int code = 200;
		string text = null;
		try
		{
			string raw = c.Request.RawUrl ?? "/";
			int q = raw.IndexOf('?');
			string path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)).TrimStart('/');
			var query = ParseQuery(q < 0 ? "" : raw.Substring(q + 1));
			int slash = path.LastIndexOf('/');
			string name = path.Substring(slash + 1), folder = slash < 0 ? "" : path.Substring(0, slash);
			string verb = name.EndsWith(".php") ? name.Substring(0, name.Length - 4) : name;
			if (c.Request.HttpMethod == "POST")
			{
				var fields = new Fields(query);
				var files = new Files();
				ReadForm(c.Request, fields, files);
				if (verb == "mail" || verb != "share" && fields.ContainsKey("recipientAddress"))
					text = Mail(fields, files);
				else if (verb == "share" || files.ContainsKey("Image"))
					text = Share(files);
				else
					(code, text) = (404, "Not Found");
			}
			else if (c.Request.HttpMethod != "GET")
				(code, text) = (405, "Method Not Allowed");
			else if (verb == "list")
			{
				string dir = Resolve(folder + "/" + query.GetValueOrDefault("dir"));
				(code, text) = dir == null ? (403, "Forbidden") : !Directory.Exists(dir) ? (404, "Not Found")
					: (200, string.Concat(Directory.GetFiles(dir).Select(Path.GetFileName).Order(StringComparer.Ordinal).Select(n => n + "\n")));
			}
			else
			{
				string file = Resolve(path);
				if (file != null && File.Exists(file))
				{
					Send(c.Response, 200, File.ReadAllBytes(file), ContentType(file));
					return;
				}
				(code, text) = file == null ? (403, "Forbidden") : (404, "Not Found");
			}
		}
		catch (Exception e)
		{
			(code, text) = (500, "error: " + e.Message);
		}
		Send(c.Response, code, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
	}

	// POST share: ShareType, Title, file Image -> "OK <address>"
	string Share(Files files)
	{
		if (!files.TryGetValue("Image", out var image) || image.Data.Length == 0)
			return "error: no Image";
		string ext = Path.GetExtension(image.Name).ToLowerInvariant();
		if (!Regex.IsMatch(ext, @"^\.[a-z0-9]{1,5}$"))
			ext = ".jpg";
		string name = Guid.NewGuid().ToString("N") + ext;
		Directory.CreateDirectory(SharedFolder);
		File.WriteAllBytes(Path.Combine(SharedFolder, name), image.Data);
		return "OK " + Url + "shared/" + name;
	}

	// POST mail: key, language, recipientAddress, file attachment -> "ok", kept in outbox/<recipient>/
	string Mail(Fields fields, Files files)
	{
		string to = fields.GetValueOrDefault("recipientAddress", "").Trim();
		if (!Regex.IsMatch(to, @"^[A-Za-z0-9._%+'-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)+$"))
			return "error: not a mail address: " + to;
		if (string.IsNullOrEmpty(fields.GetValueOrDefault("key")))
			return "error: no key";
		if (!files.TryGetValue("attachment", out var att))
			return "error: no attachment";
		string name = Path.GetFileName(att.Name.Replace('\\', '/'));
		if (name is "" or "." or "..")
			name = "attachment";
		string dir = Path.Combine(Outbox, to);
		Directory.CreateDirectory(dir);
		File.WriteAllBytes(Path.Combine(dir, name), att.Data);
		return "ok";
	}

	// The full path of a path under the root, or null when it leaves the root
	string Resolve(string rel)
	{
		if (rel.Split('/', '\\').Contains(".."))
			return null;
		string full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Path.Combine(Root, rel.TrimStart('/', '\\'))));
		return full == Root || full.StartsWith(Root + Path.DirectorySeparatorChar) ? full : null;
	}

	static Fields ParseQuery(string s)
	{
		var d = new Fields();
		foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int i = pair.IndexOf('=');
			d[WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
		}
		return d;
	}

	// Reads a multipart/form-data or urlencoded body
	static void ReadForm(HttpListenerRequest r, Fields fields, Files files)
	{
		var ms = new MemoryStream();
		r.InputStream.CopyTo(ms);
		byte[] b = ms.ToArray();
		var m = Regex.Match(r.ContentType ?? "", "boundary=\"?([^\";]+)", RegexOptions.IgnoreCase);
		if (!m.Success)
		{
			foreach (var kv in ParseQuery(Encoding.UTF8.GetString(b)))
				fields[kv.Key] = kv.Value;
			return;
		}
		byte[] sep = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
		int pos = b.AsSpan().IndexOf(sep);
		while (pos >= 0)
		{
			int start = pos + sep.Length + 2;
			var rest = b.AsSpan(Math.Min(start, b.Length));
			int next = rest.IndexOf(sep), head = rest.IndexOf("\r\n\r\n"u8);
			if (next < 0 || head < 0 || head + 4 > next - 2)
				break;
			string h = Encoding.UTF8.GetString(b, start, head);
			byte[] data = b[(start + head + 4)..(start + next - 2)];
			string name = Attr(h, "name"), file = Attr(h, "filename");
			if (file != null)
				files[name ?? ""] = (file, data);
			else if (name != null)
				fields[name] = Encoding.UTF8.GetString(data);
			pos = start + next;
		}
	}

	static string Attr(string head, string key)
	{
		var m = Regex.Match(head, "[; ]" + key + "=(\"([^\"]*)\"|[^;\r\n]*)", RegexOptions.IgnoreCase);
		return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value.Trim();
	}

	static string ContentType(string file) => Path.GetExtension(file).ToLowerInvariant() switch
	{
		".jpg" or ".jpeg" => "image/jpeg",
		".png" => "image/png",
		".txt" => "text/plain; charset=utf-8",
		_ => "application/octet-stream"
	};

	static void Send(HttpListenerResponse r, int code, byte[] body, string type)
	{
		try
		{
			r.StatusCode = code;
			r.ContentType = type;
			r.ContentLength64 = body.Length;
			r.OutputStream.Write(body);
			r.Close();
		}
		catch (Exception)
		{
			r.Abort();
		}
	}

	// TelletiaServer ROOT [PORT]: serves until Enter or Ctrl+C
	public static void Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: TelletiaServer ROOT [PORT]");
			return;
		}
		var server = new TelletiaServer(args[0], args.Length > 1 ? int.Parse(args[1]) : FreePort());
		server.Start();
		Console.WriteLine("Serving " + server.Root + " at " + server.Url + " (Enter or Ctrl+C to stop)");
		var done = new ManualResetEventSlim();
		Console.CancelKeyPress += (o, e) => { e.Cancel = true; done.Set(); };
		new Thread(() => { if (Console.ReadLine() != null) done.Set(); }) { IsBackground = true }.Start();
		done.Wait();
		server.Stop();
	}
}
