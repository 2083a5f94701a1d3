// The example host: it does the engine's part for the game's scripts. It registers the scenes (0 splash, 1 menu,
// 2 and 3 levels, 4 memory cards, 5 paint) and the AgeVerify resource, loads scene 0, then runs the player's typed
// commands, one a line, until the input ends. Art is a blank placeholder: a sprite is a name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host {
	const string Channel = "https://www.youtube.com/channel/UC0000000000000000000000";

	public static void Main (string[] args) {
		// Only the exact first argument IPhonePlayer selects that platform. No argument, or any
		// other word, leaves Android.
		Start (args.FirstOrDefault () == "IPhonePlayer" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android);
		// Reads until ReadLine gives null at the end of input. A failing command is printed with
		// its line, and the next line is read. A command can fail by missing a word, which indexes
		// past the split array, or by having a number that does not parse.
		for (string line; (line = Console.ReadLine ()) != null;) {
			try {
				Do (line);
			} catch (Exception e) {
				Console.WriteLine ($"{line}: {e.Message}");
			}
		}
	}

	public static void Start (RuntimePlatform platform) {
		Application.platform = platform;
		// A scene's number is its place in this list, and each builder runs only when Engine.Load
		// calls it. Scene 2 builds three pieces under a parent scaled 1.2. Scene 3 builds four
		// pieces, unscaled.
		Engine.scenes = new System.Collections.Generic.List<Action> { Splash, Menu, () => Level (3, true), () => Level (4, false), Cards, Paint };
		// This object is built outside any scene load. Prefab then takes it and its VerifyClose
		// child out of the live objects, so a script reaches it only through Resources.Load.
		var verify = Make ("AgeVerify");
		Add<AgeVerify> (verify);
		var close = Make ("VerifyClose", verify);
		Add<tk2dButton> (close, "messageName", "VerifyClose");
		Add<AssignTk2dTarget> (close, "TargetName", "Panel");
		Resources.prefabs["AgeVerify"] = Prefab (verify);
		// Goes through the same path as a typed load, so scene 0 has had one frame, and with it
		// Start, before the first line is read.
		Do ("load 0");
	}

	public static void Do (string line) {
		// Empty entries are dropped, so extra spaces make no empty words, and a blank line does
		// nothing.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0]) {
		case "load":
			Engine.Load (int.Parse (w[1]));
			// Load has already run Awake and OnEnable. This frame runs Start and the first Update,
			// and a LoadLevel asked for during it is applied at the frame's end.
			Engine.Frame ();
			break;
		case "wait":
			// One frame is 1/60 s of Time.time, and the count is truncated: "wait 0.5" runs 30
			// frames, while "wait 0.01" gives 0.6 and runs none.
			for (int i = (int)(float.Parse (w[1]) * 60); i > 0; i--) Engine.Frame ();
			break;
		case "show":
			// The rest of the line is joined back, so a name with a space, such as Main Camera,
			// can be shown.
			Show (w.Length > 1 ? string.Join (" ", w.Skip (1)) : null);
			break;
		case "click": case "send": case "key": case "tap": case "drag":
			// These actions run inside a frame, between Start and Update. A pressed key or mouse
			// button is therefore seen by Update in that same frame and cleared at its end.
			Engine.Frame (() => Act (w));
			break;
		default:
			Console.WriteLine ("commands: load N, click NAME, send NAME MESSAGE [TEXT], key KEY, tap X Y, drag NAME TARGET, wait SECONDS, show [NAME]");
			break;
		}
	}

	// The player's input, taken in the frame after the scripts' Start, as the engine takes it.
	static void Act (string[] w) {
		// Find sees only active objects and, of several with one name, returns the first made.
		GameObject g = w.Length > 1 ? GameObject.Find (w[1]) : null;
		// key and tap need no object, so only the other actions stop here.
		if (!g && w[0] != "key" && w[0] != "tap") {
			Console.WriteLine ($"no active object {(w.Length > 1 ? w[1] : "named")}");
			return;
		}
		switch (w[0]) {
		case "click":
			var button = g.GetComponent<tk2dButton> ();
			// The message goes to the button's targetObject, not to the clicked object. Button
			// below sets both fields.
			if (button) button.targetObject.SendMessage (button.messageName);
			else Console.WriteLine (w[1] + " is no button");
			break;
		case "send":
			// Words after the method name are joined into one string argument, so "send X M a b"
			// calls M("a b"). With no words the argument is null, and SendMessage prefers a method
			// with no parameter.
			g.SendMessage (w[2], w.Length > 3 ? string.Join (" ", w.Skip (3)) : null);
			break;
		case "key":
			// Enum.Parse throws on a name that KeyCode lacks, and Main prints the error.
			Engine.Press (Enum.Parse<KeyCode> (w[1]));
			break;
		case "tap":
			// The position is in screen pixels, and Mouse0 counts as pressed only for this frame.
			Input.mousePosition = new Vector3 (float.Parse (w[1]), float.Parse (w[2]), 0);
			Engine.Press (KeyCode.Mouse0);
			break;
		case "drag":
			var target = GameObject.Find (w[2]);
			var collider = g.GetComponent<Collider2D> ();
			if (!collider || !collider.enabled || !target) {
				Console.WriteLine ($"can't drag {w[1]} to {w[2]}");
				return;
			}
			// The three messages stand for press, move and release in one frame. The mouse is put
			// on the target's screen point, so OnMouseDrag, mapping it back through
			// ScreenToWorldPoint, moves the object onto the target's x and y. With the camera at
			// (0, 0, -10) and a target at (-2, 3), the mouse goes to (358.4, 614.4), which maps
			// back to (-2, 3).
			g.SendMessage ("OnMouseDown");
			Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint (target.transform.position);
			g.SendMessage ("OnMouseDrag");
			g.SendMessage ("OnMouseUp");
			break;
		}
	}

	// Without a name every object, children under their parent; with a name that object in full.
	static void Show (string name, Transform parent = null, int depth = 0) {
		// Without a name it lists the objects whose parent is the given one, starting with the
		// roots, and recurses two spaces deeper per level. With a name it lists every object of
		// that name, active or not, without recursing. Prefabs are not in Engine.objects, so they
		// are never shown.
		foreach (var g in Engine.objects.Where (o => name == null ? o.transform.parent == parent : o.name == name).ToList ()) {
			var sprite = g.GetComponent<SpriteRenderer> ();
			var audio = g.GetComponent<AudioSource> ();
			// The tree shows name, state and world position. A named object adds its parent, local
			// scale and sprite. Audio is shown in both cases.
			Console.WriteLine (new string (' ', 2 * depth) + $"{g.name} {(g.activeInHierarchy ? "active" : "inactive")} at {g.transform.position}"
				+ (name == null ? "" : $" under {g.transform.parent?.gameObject.name ?? "the scene"} scale {g.transform.localScale}" + (sprite ? $" sprite {sprite.sprite?.name} order {sprite.sortingOrder}" : ""))
				+ (audio ? $" audio {audio.clip?.name} volume {audio.volume} {(audio.isPlaying ? "playing" : "stopped")}" : ""));
			if (name == null) Show (null, g.transform, depth + 1);
		}
	}

	// Sets serialized fields by name, as the scene loader does.
	public static T Add<T> (GameObject g, params object[] fields) where T : Component, new () {
		// Fields come in name and value pairs and are found even when private. A misspelled name
		// makes GetField return null, and the call on it throws. An odd count throws on fields[i +
		// 1]. Inside a scene builder, Awake waits until the build ends, so scripts see these
		// values. Outside one, AddComponent has already woken a behaviour on an active object
		// before they are set.
		var c = g.AddComponent<T> ();
		for (int i = 0; i < fields.Length; i += 2)
			typeof (T).GetField ((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (c, fields[i + 1]);
		return c;
	}

	/// <summary>
	/// The parent is set first, so x and y are local to it. Setting the parent keeps the world
	/// scale, so under Level's puzzle, scaled 1.2, the object would get a local scale of about
	/// 0.83. Resetting it to one gives a world scale of 1.2.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, bool active = true) {
		var g = new GameObject (name);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3 (x, y, 0);
		g.transform.localScale = Vector3.one;
		g.SetActive (active);
		return g;
	}

	/// <summary>
	/// Returns the object so a builder can make, register and pass it in one expression.
	/// </summary>
	static GameObject Prefab (GameObject g) {
		Engine.Prefab (g);
		return g;
	}

	static void Button (GameObject g, GameObject target, string message) => Add<tk2dButton> (g, "targetObject", target, "messageName", message);

	static Sprite Art (string name) => new Sprite { name = name };

	static AudioClip Clip (string name, float length) => new AudioClip { name = name, length = length };

	static GameObject MainCamera () {
		var cam = Make ("Main Camera");
		// Sits 10 units back; the stub camera centres the screen on its x and y.
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		Add<Camera> (cam);
		return cam;
	}

	static void Splash () {
		var splash = Make ("Splash");
		// The 3-second clip makes the source report playing for 180 frames after Play.
		Add<AudioSource> (splash, "clip", Clip ("splash", 3));
		Add<SelmeRioSplash> (splash);
	}

	static void Menu () {
		var cam = Make ("UICam");
		var menu1 = Make ("Menu1");
		// Every menu button sends to UICam, which gets the UIManager at the end.
		Button (Make ("Play", menu1), cam, "Menu2");
		Button (Make ("Info", menu1), cam, "BtnInfo");
		var title = Make ("Title", menu1);
		title.transform.localScale = new Vector3 (2, 2, 1);
		Add<UIScaleReset> (Make ("Logo", title));
		Add<UIScaleReset> (Make ("Badge", title), "TargetParent", cam);
		var back = Make ("BtnBack", active: false);
		Button (back, cam, "btnBack");
		var youTube = Make ("YouTubeBtn");
		Button (youTube, cam, "OnYouTube");
		var videos = Make ("YouTubeBtns");
		var menu2 = Make ("Menu2", active: false);
		Add<tk2dUIScrollableArea> (menu2, "ContentLength", 100f);
		var content = Make ("Content", menu2);
		var loading = Make ("Loading", active: false);
		for (int n = 2; n <= 3; n++) {
			// Level buttons sit at x = 3n - 7 inside Content: Level2 at -1 and Level3 at 2, both
			// at y 1.
			var level = Make ("Level" + n, content, 3 * n - 7, 1);
			var picture = Make ("Picture" + n, level);
			picture.transform.localScale = new Vector3 (0.05f, 0.05f, 0.05f);
			Add<SpriteRenderer> (picture);
			Make ("Frame" + n, picture);
			// The parameter is the scene number as text, "2" or "3". The button targets its own
			// object with Loader.
			Add<MessageSender> (level, "isParameter", true, "isThumbnail", true, "MessageName", "LoadLevel", "ParameterName", n.ToString (), "Target", cam, "LoadingTxt", loading, "Content", content);
			Button (level, level, "Loader");
		}
		for (int n = 1; n <= 6; n++) {
			// Packs are spaced 2 apart at x = 2n - 7, from -5 for Pack1 to 5 for Pack6, at y -2.
			var pack = Make ("Pack" + n, content, 2 * n - 7, -2);
			// Pack1 sends OpenPack1; each other pack sends BuyPack with its own number.
			Add<MessageSender> (pack, "MessageName", n == 1 ? "OpenPack1" : "BuyPack" + n, "Target", cam, "Content", content);
			Button (pack, pack, "OnClick");
		}
		var buy1 = Make ("Buy1", content, 0, -4);
		var info = Make ("InfoWindow", active: false);
		foreach (var (name, message) in new[] { ("InfoClose", "InfoClose"), ("Exit", "OnExit"), ("Site", "OnMySelmeRio"), ("Privacy", "OnPrivacy"), ("Email", "SendEmail") })
			Button (Make (name, info), cam, message);
		var age = Make ("AgeWindow", active: false);
		Add<AgeVerify> (age);
		var bar = Make ("Bar", Make ("Progress", active: false));
		var packs = Enumerable.Range (1, 6).Select (n => Make ("PackView" + n, active: false)).ToArray ();
		// Added last, once every object it refers to exists.
		Add<UIManager> (cam, "menu1", menu1, "menu2", menu2, "menu2Content", content, "BtnBack", back, "Buy1", buy1, "YouTubeBtn", youTube, "YouTubeBtns", videos,
			"InfoWindow", info, "ageWindow", age, "_url", Channel, "ProgressBar", bar.transform, "Packs", packs);
	}

	// Pieces lie right of their silhouettes; only the first is active. Level 2's pieces sit under a scaled parent.
	static void Level (int pieces, bool scaled) {
		Add<GameManager> (Make ("_GameManager"));
		Add<AudioSource> (MainCamera ());
		Add<AudioSource> (Make ("UI"), "clip", Clip ("applause", 3));
		var puzzle = Make ("Puzzle");
		if (scaled) puzzle.transform.localScale = new Vector3 (1.2f, 1.2f, 1);
		var darks = new GameObject[pieces];
		var whites = new GameObject[pieces];
		for (int i = 0; i < pieces; i++) {
			// Silhouettes sit at x -2 and pieces at x 2, on rows y = 3 - 2i, which gives 3, 1, -1
			// and -3 for four pieces. In scene 2 the puzzle's 1.2 scale puts them at world x -2.4
			// and 2.4.
			darks[i] = Make ("Dark" + (i + 1), puzzle, -2, 3 - 2 * i);
			Add<SpriteRenderer> (darks[i], "sprite", Art ("Shadow" + (i + 1)), "sortingOrder", 1);
			var outline = Make ("Outline" + (i + 1), darks[i]);
			Add<SpriteRenderer> (outline);
			Add<DarkObject> (darks[i], "Outline", outline);
			// Piece i + 1 gets tag i + 1, so its silhouette is darks[i]. Only Piece1 starts
			// active.
			whites[i] = Make ("Piece" + (i + 1), puzzle, 2, 3 - 2 * i, i == 0);
			Add<SpriteRenderer> (whites[i], "sprite", Art ("Piece" + (i + 1)));
			Add<Collider2D> (whites[i]);
			Add<WhiteObject> (whites[i], "tag", i + 1, "startScale", Vector3.one, "DownScale", new Vector3 (0.8f, 0.8f, 1));
			if (scaled) Add<ScaleDecrease> (whites[i], "parentScale", puzzle.transform);
		}
		var next = Make ("Next", puzzle, 4, -4, false);
		Add<AudioSource> (puzzle, "clip", Clip ("cheer", 2));
		Add<PuzzleManager> (puzzle, "DarkObjects", darks, "ActualObjects", whites, "fireWorks", Enumerable.Range (1, 3).Select (n => Make ("Firework" + n, puzzle, active: false)).ToArray (),
			"awesomeTxt", Enumerable.Range (1, 2).Select (n => Make ("Awesome" + n, puzzle, active: false)).ToArray (), "helpPointer", Make ("Pointer", puzzle, active: false),
			"Next", next, "DarkWindow", Make ("DarkWindow", puzzle, active: false), "fireClip", Clip ("firework", 1));
		var bgm = Clip ("music", 2);
		var panel = Make ("Panel");
		// The same clip is both the panel's source clip and ShareManager's gameBGM.
		Add<AudioSource> (panel, "clip", bgm);
		Button (next, panel, "next");
		var soundOn = Make ("SoundOn", panel);
		var soundOff = Make ("SoundOff", panel, active: false);
		// Each sound button sends the other state's name: SoundOn sends SoundOff, and SoundOff
		// sends SoundOn.
		Button (soundOn, panel, "SoundOff");
		Button (soundOff, panel, "SoundOn");
		// Each of these objects is named after the message it sends to the panel.
		foreach (var message in new[] { "OnYouTubeTw", "OnYouTubeOld", "OnYouTubeChubby", "OnYouTubeHeyDiddle", "OnYouTubeHickoryDickory", "OnYouTubeHumpty", "home", "next", "back", "OpenHelp", "Normalize" })
			Button (Make (message, panel), panel, message);
		// Reset alone sends to the puzzle rather than the panel.
		Button (Make ("Reset", panel), puzzle, "OnReset");
		var window = Make ("Window", panel);
		Button (Make ("WindowClose", window), panel, "collWinClose");
		var zoom = Make ("Zoom", null, 1, 1);
		zoom.transform.localScale = new Vector3 (1.5f, 1.5f, 1);
		Add<ShareManager> (panel, "zoom", zoom, "soundOn", soundOn, "soundOff", soundOff, "collWin", window, "gameBGM", bgm);
	}

	static void Cards () {
		// The four cards are registered as prefabs, so they exist only in FlipCard's list.
		var cards = Enumerable.Range (1, 4).Select (n => Prefab (Make ("Card" + n))).ToList ();
		Add<FlipCard> (Make ("FlipCard"), "cardSet1", cards);
	}

	static void Paint () {
		MainCamera ();
		Add<PaintDrip> (Make ("PaintDrip"), "paintDrip", Prefab (Make ("Drip")));
	}
}
