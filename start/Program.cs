// The start: the host's part. Starts the stand-in server, creates the first scene's manager objects
// (UIManager.Awake then loads the title, as in the game), runs the frame loop and reads a player's
// touches from standard input: show | tap <name or path> | type <name or path> <text> | wait <seconds>
// | hold <name or path> <seconds> [<dx> <dy>] (a press held for that long, then moved by dx, dy pixels and released: a reel, a flick, a swipe).
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Start
{
	// The first scene's managers: each SingletonMonoBehaviour that the code reads and no prefab holds. UIManager comes last: its Awake loads the title.
	static readonly Type[] Managers = {
		typeof(GameManager), typeof(NetworkManager), typeof(PopupManager), typeof(SoundManager), typeof(ToastManager),
		typeof(TimerManager), typeof(CoroutineManager), typeof(Chat), typeof(SocketIOManager), typeof(IAPManager),
		typeof(UIPopup), typeof(AdbrixManager), typeof(AdsManager), typeof(UIManager)
	};

	// The Battle scene's objects: each class that the battle code reaches by Instance and no prefab holds. Battle comes last: its Awake sets the rod.
	static readonly Type[] BattleScene = {
		typeof(CameraMovement), typeof(FishLineRenderer), typeof(BowController), typeof(DamagePool), typeof(SpotPlusPool), typeof(FeverPlusPool),
		typeof(BattleCeremony), typeof(FishingResult), typeof(BattleMap), typeof(Battle)
	};

	// Frames run at this many a real second, so that network answers arrive within the code's time-outs.
	const int FramesPerSecond = 100;

	public static GameServer.Server Server { get; private set; }

	public static void Main()
	{
		Boot(Path.Combine(Application.persistentDataPath, "server-state.json"));
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			switch (words[0])
			{
				case "show": Console.Write(Show()); break;
				case "tap": if (words.Length < 2 || !Tap(words[1])) Console.Error.WriteLine("tap: nothing to touch at " + line.Substring(3).Trim()); break;
				case "type": if (words.Length < 2 || !Type(words[1], words.Length > 2 ? words[2] : string.Empty)) Console.Error.WriteLine("type: no input at " + line.Substring(4).Trim()); break;
				case "hold": if (words.Length < 3 || !Hold(words[1], words[2])) Console.Error.WriteLine("hold: nothing to touch at " + line.Substring(4).Trim()); break;
				case "wait": Wait(words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 1f); break;
				default: Console.Error.WriteLine("unknown command: " + words[0]); break;
			}
		}
		Shutdown();
	}

	// Starts the stand-in server (state kept in statePath) and the first scene; configure may set the server up before it starts.
	public static void Boot(string statePath, Action<GameServer.Server> configure = null)
	{
		string contents = Path.Combine(Application.dataPath, "Contents");
		Server = new GameServer.Server(MUtil.Decrypt256, MUtil.AESEncrypt256, contents, statePath);
		if (configure != null) configure(Server);
		Server.Start();
		Environment.SetEnvironmentVariable("UNITY_HOSTS", Server.HostsSetting);
		UnityEngine.SceneManagement.SceneManager.sceneObjects = scene => { if (scene == "Battle") MakeBattle(); };
		foreach (Type type in Managers)
			UnityEngine.Object.DontDestroyOnLoad(Prefab.Make(type));
		EngineLoop.Step();
	}

	// The camera hangs under its rig (parentTrans) and a mover, as in the scene.
	static void MakeBattle()
	{
		foreach (Type type in BattleScene)
		{
			GameObject go = Prefab.Make(type);
			if (type != typeof(CameraMovement)) continue;
			CameraMovement cam = go.GetComponent<CameraMovement>();
			cam.parentTrans = new GameObject("CameraRig").transform;
			cam.camMove = new GameObject("camMove").transform;
			cam.camMove.parent = cam.parentTrans;
			go.transform.parent = cam.camMove;
		}
	}

	public static void Shutdown()
	{
		EngineLoop.Reset();
		if (Server != null) Server.Stop();
		Server = null;
	}

	public static void Wait(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds * 30f - 1e-4);
		for (int i = 0; i < frames && !Application.isQuitting; i++)
		{
			EngineLoop.Step();
			System.Threading.Thread.Sleep(1000 / FramesPerSecond);
		}
	}

	// Each active object with a widget, by path: a label's text, a sprite's name, an input's value, a toggle's state.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in EngineLoop.SceneRoots())
			foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
			{
				GameObject go = t.gameObject;
				UIInput input = go.GetComponent<UIInput>();
				UIToggle toggle = go.GetComponent<UIToggle>();
				UILabel label = go.GetComponent<UILabel>();
				UISprite sprite = go.GetComponent<UISprite>();
				if (go.GetComponent<UIWidget>() == null && input == null && toggle == null && go.GetComponent<UIButton>() == null) continue;
				sb.Append(PathOf(t));
				if (label != null && input == null) sb.Append(" \"").Append(label.text).Append('"');
				if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
				if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
				if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
				sb.Append('\n');
			}
		return sb.ToString();
	}

	public static bool Tap(string nameOrPath)
	{
		return UICamera.Tap(Find(nameOrPath));
	}

	// A press on that object held for seconds; the touch then moves by dx, dy and is released.
	public static bool Hold(string nameOrPath, string args)
	{
		string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		GameObject go = Find(nameOrPath);
		if (go == null || !go.activeInHierarchy) return false;
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 4f, 0f);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Wait(float.Parse(a[0], inv));
		if (a.Length > 2) Input.mousePosition += new Vector3(float.Parse(a[1], inv), float.Parse(a[2], inv), 0f);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Type(string nameOrPath, string text)
	{
		GameObject go = Find(nameOrPath);
		UIInput input = go == null ? null : go.GetComponentInChildren<UIInput>();
		if (input == null) return false;
		input.value = text;
		input.Submit();
		return true;
	}

	// The active object whose path ends with nameOrPath; the newest (last listed) wins, as the topmost on screen.
	public static GameObject Find(string nameOrPath)
	{
		GameObject found = null;
		foreach (GameObject root in EngineLoop.SceneRoots())
			foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
			{
				string path = PathOf(t);
				if (path == nameOrPath || path.EndsWith("/" + nameOrPath)) found = t.gameObject;
			}
		return found;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
