// Stands in for the game's server: HTTP packets, asset bundles, the region answer, the localization sheet and socket.io (chat, PvP), on 127.0.0.1 only.
// Use (the start and tests):
//   var server = new GameServer.Server(decrypt, encrypt, contentsDir, statePath); // MUtil.Decrypt256, MUtil.AESEncrypt256, src/Assets/Contents, a JSON file
//   server.Start();            // HTTP on HttpPorts and OutsidePort, socket.io on PvpPort and ChatPort
//   env UNITY_HOSTS = server.HostsSetting;   // the outside addresses the code names -> OutsidePort
//   server.Stop();
// Packets: POST /<packet number>, body encrypt(JSON of the header and fields); answer encrypt(JSON with "ret" and the fields the client reads).
// Unknown packet numbers answer {"ret":1} and are written once to standard error.
// GET /bundles/<name>: an asset bundle made from contentsDir/<name>/ (*.prefab and *.asset: JSON nodes; other files but *.cs and *.meta: text assets).
// State: the embedded seed.json (game data, a new player's start, the stored players); statePath keeps the players, the guilds and the server status
// (serverStatus, the answer to the server check 1000: 1 open, 0 maintenance, ...), made from the seed when missing and saved after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public static readonly int[] HttpPorts = { 11000, 11001, 11002, 11003, 11004, 11005, 11006, 11007, 11008, 9100, 9200, 9300 };
		public const int PvpPort = 9000, ChatPort = 9001, OutsidePort = 11010;
		// Bundles the code loads by name; fishprefab_a<N>/fishtexture_a<N> are added for each area of the game data.
		static readonly string[] BundleNames = { "uiprefab", "uiatlas", "uidata", "uitexture", "mapprefab", "rodprefab", "sound" };

		// What the state file keeps; the game data always comes from the seed.
		static readonly string[] Kept = { "serverStatus", "serverMessage", "countryCode", "nextUserID", "players", "guilds" };

		readonly Func<string, string> decrypt, encrypt;
		readonly string contentsDir, statePath;
		readonly object gate = new object();
		readonly JObject state;
		Dictionary<string, byte[]> bundles;
		HttpListener listener;

		public Server(Func<string, string> decrypt, Func<string, string> encrypt, string contentsDir, string statePath)
		{
			this.decrypt = decrypt;
			this.encrypt = encrypt;
			this.contentsDir = contentsDir;
			this.statePath = statePath;
			using (StreamReader r = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("seed.json")))
				state = JObject.Parse(r.ReadToEnd());
			if (File.Exists(statePath))
				state.Merge(JObject.Parse(File.ReadAllText(statePath)), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			Save();
		}

		public string HostsSetting
		{
			get { return "203.0.113.10=127.0.0.1:" + OutsidePort + ";docs.google.com=127.0.0.1:" + OutsidePort; }
		}

		public void Start()
		{
			listener = new HttpListener();
			foreach (int p in HttpPorts.Concat(new[] { PvpPort, ChatPort, OutsidePort }))
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
			listener.Start();
			HttpListener l = listener;
			Task.Run(async () =>
			{
				while (l.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = await l.GetContextAsync(); }
					catch (Exception) { break; }
					_ = Task.Run(() => Handle(ctx));
				}
			});
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l == null)
				return;
			CloseSockets();
			try { l.Stop(); l.Close(); } catch (Exception) { }
		}

		static void Log(string s) { Console.Error.WriteLine("GameServer: " + s); }
		static byte[] Utf8(string s) { return Encoding.UTF8.GetBytes(s); }

		void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(statePath));
			Directory.CreateDirectory(dir);
			JObject kept = new JObject();
			foreach (string k in Kept)
				kept[k] = state[k];
			File.WriteAllText(statePath, kept.ToString(Formatting.Indented));
		}

		async Task Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			HttpListenerResponse res = ctx.Response;
			try
			{
				if (req.IsWebSocketRequest)
				{
					await Io(ctx, req.LocalEndPoint.Port == PvpPort);
					return;
				}
				string path = req.Url.AbsolutePath;
				byte[] body = null;
				res.ContentType = "text/plain; charset=utf-8";
				if (req.HttpMethod == "POST" && int.TryParse(path.Trim('/'), out int num))
				{
					string text;
					using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8))
						text = r.ReadToEnd();
					body = Utf8(encrypt(Packet(num, text)));
				}
				else if (path.StartsWith("/bundles/"))
				{
					body = Bundle(Uri.UnescapeDataString(path.Substring(9)));
					res.ContentType = "application/octet-stream";
				}
				else if (path.EndsWith("/get_region.php"))
					body = Utf8((string)state["countryCode"]);
				else if (path.StartsWith("/spreadsheets/"))
				{
					string csv = Path.Combine(contentsDir, "..", "Resources", "Localization.csv");
					body = File.Exists(csv) ? File.ReadAllBytes(csv) : Utf8("KEY,English\n");
					res.ContentType = "text/csv; charset=utf-8";
				}
				if (body == null)
					res.StatusCode = 404;
				else
					await res.OutputStream.WriteAsync(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Log(req.Url + ": " + e);
				try { res.StatusCode = 500; } catch (Exception) { }
			}
			try { res.Close(); } catch (Exception) { }
		}

		string Packet(int num, string text)
		{
			JObject q;
			try { q = JObject.Parse(decrypt(text)); }
			catch (Exception e)
			{
				Log("packet " + num + ": unreadable body: " + e.Message);
				return "{\"ret\":99}";
			}
			lock (gate)
			{
				dirty = false;
				JObject a = Answer(num, q);
				if (dirty)
					Save();
				return a.ToString(Formatting.None);
			}
		}

		// Bundle info (1001): the manifest bundle "AssetBundles" first, then one entry per bundle; remakes the bundles from contentsDir.
		JObject BundleInfo()
		{
			SortedSet<string> names = new SortedSet<string>(BundleNames, StringComparer.OrdinalIgnoreCase);
			foreach (JToken f in state["answers"]["1100"]["fisheryData"])
			{
				names.Add("fishprefab_a" + (int)f["areaID"] / 100);
				names.Add("fishtexture_a" + (int)f["areaID"] / 100);
			}
			if (Directory.Exists(contentsDir))
				foreach (string d in Directory.GetDirectories(contentsDir))
					if (Assets(d).Any())
						names.Add(Path.GetFileName(d));
			Dictionary<string, byte[]> made = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
			JObject manifest = new JObject();
			JArray data = new JArray(Entry("AssetBundles"));
			foreach (string n in names)
			{
				made[n] = MakeBundle(n);
				using (MD5 md5 = MD5.Create())
					manifest[n] = Convert.ToHexString(md5.ComputeHash(made[n])).ToLowerInvariant();
				data.Add(Entry(n));
			}
			made["AssetBundles"] = Utf8(new JObject { ["name"] = "AssetBundles", ["assets"] = new JObject(), ["manifest"] = manifest }.ToString(Formatting.None));
			bundles = made;
			return new JObject { ["ret"] = 1, ["data"] = data };
		}

		static JObject Entry(string name)
		{
			return new JObject { ["aName"] = name, ["aURL"] = "http://127.0.0.1:" + HttpPorts[0] + "/bundles/" + Uri.EscapeDataString(name) };
		}

		byte[] Bundle(string name)
		{
			lock (gate)
			{
				if (bundles == null)
					BundleInfo();
				return bundles.TryGetValue(name, out byte[] b) ? b : null;
			}
		}

		static IEnumerable<string> Assets(string dir)
		{
			return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
				.Where(f => !f.EndsWith(".cs") && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
		}

		byte[] MakeBundle(string name)
		{
			JObject assets = new JObject();
			string dir = Directory.Exists(contentsDir) ? Directory.GetDirectories(contentsDir)
				.FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) : null;
			if (dir != null)
				foreach (string f in Assets(dir))
				{
					string key = Path.GetFileNameWithoutExtension(f), ext = Path.GetExtension(f);
					if (assets[key] != null)
						continue;
					if (ext == ".prefab" || ext == ".asset")
					{
						try { assets[key] = new JObject { ["prefab"] = JToken.Parse(File.ReadAllText(f)) }; }
						catch (JsonException e) { Log(f + ": " + e.Message); }
					}
					else
						assets[key] = new JObject { ["text"] = File.ReadAllText(f) };
				}
			return Utf8(new JObject { ["name"] = name, ["assets"] = assets }.ToString(Formatting.None));
		}
	}
}
