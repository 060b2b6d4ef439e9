// Stand-in for Unity (not the real engine): WWW (http through HttpClient, file:// from disk) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done, sent;
		byte[] data;
		string err;
		long received, total = -1;

		public WWW(string url) : this(url, null) { }

		// GET, or POST of the form; file:// urls are read from disk at once (query ignored).
		public WWW(string url, WWWForm form)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				ReadFile(url.Substring(7));
				return;
			}
			HttpContent content = form != null ? form.Content() : null;
			Task.Run(() => Fetch(url, content));
		}

		/// <summary>
		/// The version argument is ignored and nothing is cached, so each call starts a new
		/// request. Unity instead keeps downloaded asset bundles in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		void ReadFile(string path)
		{
			int q = path.IndexOf('?');
			if (q >= 0)
				path = path.Substring(0, q);
			path = Uri.UnescapeDataString(path);
			if (path.Length > 2 && path[0] == '/' && path[2] == ':')
				path = path.Substring(1); // file:///C:/...
			try {
				data = File.ReadAllBytes(path);
			}
			catch (Exception e) {
				err = e.Message;
			}
			sent = done = true;
		}

		async Task Fetch(string url, HttpContent content)
		{
			try {
				HttpRequestMessage req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url);
				req.Content = content;
				using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead)) {
					sent = true;
					total = res.Content.Headers.ContentLength ?? -1;
					MemoryStream ms = new MemoryStream();
					using (Stream s = await res.Content.ReadAsStreamAsync()) {
						byte[] buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0) {
							ms.Write(buf, 0, n);
							received += n;
						}
					}
					data = ms.ToArray();
					if (!res.IsSuccessStatusCode)
						err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) {
				err = e.Message;
			}
			sent = done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public float progress { get { return done ? 1f : total > 0 ? (float)received / total : 0f; } }
		public float uploadProgress { get { return sent ? 1f : 0f; } }
		/// <summary>
		/// The value is stored but nothing in this class reads it, so it has no effect on the
		/// request; in Unity it sets the priority of the download thread.
		/// </summary>
		public ThreadPriority threadPriority { get; set; }

		// UTF-8, without a byte order mark.
		public string text
		{
			get {
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
	}

	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
		List<string> fileNames = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			files.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
			fileNames.Add(fileName);
		}

		// multipart/form-data when it has binary data, else application/x-www-form-urlencoded.
		internal HttpContent Content()
		{
			if (files.Count == 0)
				return new FormUrlEncodedContent(fields);
			string boundary = "standin" + Guid.NewGuid().ToString("N");
			MultipartFormDataContent m = new MultipartFormDataContent(boundary);
			m.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data; boundary=" + boundary);
			foreach (KeyValuePair<string, string> f in fields)
				m.Add(Part(new StringContent(f.Value), f.Key, null));
			for (int i = 0; i < files.Count; i++) {
				ByteArrayContent b = new ByteArrayContent(files[i].Value);
				b.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				m.Add(Part(b, files[i].Key, fileNames[i]));
			}
			return m;
		}

		// Content-Disposition: form-data; name="..."[; filename="..."] as Unity writes it.
		static HttpContent Part(HttpContent c, string name, string fileName)
		{
			c.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") {
				Name = "\"" + name + "\"",
				FileName = fileName == null ? null : "\"" + fileName + "\""
			};
			return c;
		}
	}
}
