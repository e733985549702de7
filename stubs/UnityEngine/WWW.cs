// Stand-in for UnityEngine (Unity 4 engine API): WWW, a real HTTP GET in the background (Host.HostMap rewrites host names).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		/// <summary>
		/// Requests here fail after 5 seconds with "Request timeout", whereas Unity 4's WWW has no
		/// timeout.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;
		public string url { get; }

		public WWW(string url) {
			this.url = url;
			Task.Run(() => Fetch(Rewrite(url)));
		}
		static string Rewrite(string url) {
			try {
				var u = new Uri(url);
				if (Host.HostMap.TryGetValue(u.Host, out var to)) return u.Scheme + "://" + to + u.PathAndQuery;
			} catch (UriFormatException) { }
			return url;
		}
		async Task Fetch(string u) {
			try {
				var uri = new Uri(u);
				if (uri.IsFile) data = System.IO.File.ReadAllBytes(uri.LocalPath);
				else {
					using var r = await client.GetAsync(uri);
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (TaskCanceledException) { err = "Request timeout"; }
			catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
			done = true;
		}
		public bool isDone => done;
		public void Dispose() { data = new byte[0]; tex = null; }
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => done ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : "";
		public Texture2D texture {
			get {
				if (tex != null) return tex;
				var t = new Texture2D(2, 2);
				// Image data that cannot be read gives a plain magenta 8×8 texture here, not
				// Unity's question-mark image.
				if (!done || !t.LoadImage(data)) { t.Resize(8, 8); var q = new Color[64]; Array.Fill(q, new Color(1, 0, 1)); t.SetPixels(q); }
				return done ? tex = t : t;
			}
		}
	}
}
