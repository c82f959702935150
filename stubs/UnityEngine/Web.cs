// Stands in for UnityEngine.WWW: real HTTP off the loop thread (hosts mapped by UNITY_HOSTS, loopback only) and file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly string url;
		volatile bool done;
		string err;
		byte[] data;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Fetch(url, postData, headers));
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Jumps from 0 to 1 only when done in this stub, whereas Unity's WWW reports fractional
		/// progress while downloading.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// <summary>
		/// Gives a new empty texture named by the URL and ignores the downloaded bytes, unlike
		/// Unity, which decodes the image data into the texture.
		/// </summary>
		public Texture2D texture { get { return new Texture2D { name = url }; } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = AssetBundle.FromBytes(bytes)); } }

		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = MapHost(new Uri(url));
				if (uri.IsFile)
				{
					data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
					return;
				}
				if (!uri.IsLoopback)
				{
					err = "Cannot resolve destination host";
					return;
				}
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
					{
						if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
						if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						else
							req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = await client.SendAsync(req, cancel.Token))
				{
					data = await res.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { err = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
			catch (Exception e) { err = e.Message; }
			finally { done = true; }
		}

		// UNITY_HOSTS: "name=127.0.0.1:port;name2=127.0.0.1:port2"; a name may carry a port; a name alone maps to 127.0.0.1 keeping the port.
		static Uri MapHost(Uri uri)
		{
			if (uri.IsFile) return uri;
			string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS");
			if (string.IsNullOrEmpty(hosts)) return uri;
			string withPort = uri.Host + ":" + uri.Port;
			string target = null;
			foreach (string entry in hosts.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				int eq = entry.IndexOf('=');
				string name = eq < 0 ? entry : entry.Substring(0, eq).Trim();
				string to = eq < 0 ? "127.0.0.1" : entry.Substring(eq + 1).Trim();
				if (name.Equals(withPort, StringComparison.OrdinalIgnoreCase)) { target = to; break; }
				if (name.Equals(uri.Host, StringComparison.OrdinalIgnoreCase) && target == null) target = to;
			}
			if (target == null) return uri;
			int colon = target.LastIndexOf(':');
			// the stand-in server speaks plain HTTP
			var b = new UriBuilder(uri) { Scheme = "http", Host = colon < 0 ? target : target.Substring(0, colon), Port = colon < 0 ? uri.Port : int.Parse(target.Substring(colon + 1)) };
			return b.Uri;
		}
	}
}
