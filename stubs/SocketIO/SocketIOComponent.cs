// Replaces SocketIO.SocketIOComponent (the Unity socket.io client plugin): a real socket.io client handed on to the SocketIOClient package.
// Protocol spoken (Socket.IO v5 over Engine.IO v4, WebSocket transport only, no HTTP polling, no reconnection):
//   url "ws://HOST:PORT/socket.io/?EIO=4&transport=websocket" -> WebSocket GET ws://HOST:PORT/socket.io/?EIO=4&transport=websocket
//   server sends the open packet `0{"sid":"..","upgrades":[],"pingInterval":25000,"pingTimeout":20000,"maxPayload":1000000}`;
//   client sends `40` (connect to namespace "/"); server answers `40{"sid":".."}` -> the "open" event is raised;
//   server pings with `2`, client answers `3`;
//   Emit(ev, JSONObject.Create(s)) sends `42["ev","s"]` (s as a JSON string);
//   server events `42["ev",data]` raise On(ev) handlers with strdata = data if it is a JSON string, else data's JSON text (null if none);
//   `41`, a closed socket or Close() raises "close" (at the next frame); a failed connect raises "error" then "close".
// Handlers run on the frame loop (UnityEngine.EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using SocketIOClient.Common;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOComponent : MonoBehaviour
	{
		public string url;

		SocketIOClient.SocketIO socket;
		readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		bool connecting;
		int generation;

		// Set on the frame loop, when "open" / "close" are raised.
		public bool IsConnected { get; private set; }

		// A fresh socket for url, with no handlers yet (callers register them next).
		public void MakeSocketIO()
		{
			handlers.Clear();
			NewSocket();
		}

		void NewSocket()
		{
			if (socket != null)
			{
				SocketIOClient.SocketIO old = socket;
				Task.Run(async () => { try { await old.DisconnectAsync(); } catch (Exception) { } old.Dispose(); });
			}
			IsConnected = false;
			connecting = false;
			int gen = ++generation;
			Uri u = new Uri(url);
			SocketIOOptions options = new SocketIOOptions
			{
				EIO = EngineIO.V4,
				Transport = TransportProtocol.WebSocket,
				AutoUpgrade = false,
				Reconnection = false,
				Path = u.AbsolutePath.TrimEnd('/'),
			};
			socket = new SocketIOClient.SocketIO(new Uri("http://" + u.Host + ":" + u.Port), options);
			socket.OnConnected += (s, e) => Post(gen, () => { connecting = false; IsConnected = true; Raise("open", null); });
			socket.OnDisconnected += (s, e) => Post(gen, Closed);
			socket.OnError += (s, e) => Post(gen, () => Raise("error", e));
			socket.OnAny((name, ctx) =>
			{
				JArray args = JArray.Parse(ctx.RawText);
				string data = null;
				if (args.Count > 1)
					data = args[1].Type == JTokenType.String ? (string)args[1] : args[1].ToString(Newtonsoft.Json.Formatting.None);
				Post(gen, () => Raise(name, data));
				return Task.CompletedTask;
			});
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			List<Action<SocketIOEvent>> list;
			if (!handlers.TryGetValue(ev, out list))
				handlers[ev] = list = new List<Action<SocketIOEvent>>();
			list.Add(callback);
		}

		public void Connect()
		{
			if (socket == null)
				NewSocket();
			if (connecting || IsConnected)
				return;
			connecting = true;
			SocketIOClient.SocketIO s = socket;
			int gen = generation;
			Task.Run(async () =>
			{
				try { await s.ConnectAsync(); }
				catch (Exception e) { Post(gen, () => { Raise("error", e.Message); Closed(); }); }
			});
		}

		public void Close()
		{
			if (!IsConnected && !connecting)
				return;
			NewSocket();
			EngineLoop.Post(() => Raise("close", null));
		}

		public void Emit(string ev, JSONObject data)
		{
			if (!IsConnected)
				return;
			SocketIOClient.SocketIO s = socket;
			object[] args = { data.ToString() };
			Task.Run(async () =>
			{
				try { await s.EmitAsync(ev, args); }
				catch (Exception e) { Debug.LogWarning("socket.io emit " + ev + ": " + e.Message); }
			});
		}

		// The server pings (Engine.IO v4) and the client answers; nothing to send here.
		public void EmitPing()
		{
		}

		void Closed()
		{
			bool was = IsConnected || connecting;
			IsConnected = false;
			connecting = false;
			if (was)
				Raise("close", null);
		}

		// Runs on the frame loop unless the socket was replaced since.
		void Post(int gen, Action a)
		{
			EngineLoop.Post(() => { if (gen == generation) a(); });
		}

		void Raise(string ev, string data)
		{
			List<Action<SocketIOEvent>> list;
			if (!handlers.TryGetValue(ev, out list))
				return;
			SocketIOEvent e = new SocketIOEvent(data);
			foreach (Action<SocketIOEvent> h in list.ToArray())
			{
				try { h(e); }
				catch (Exception x) { Debug.LogException(x); }
			}
		}
	}
}
