// The game's start: plays Unity's part on the engine stand-in. It loads main_menu, then reads one command
// a line from standard input and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	static readonly StringBuilder output = new StringBuilder();

	public static void Start(string prefsFile, int width = 960, int height = 640)
	{
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		Application.isEditor = true; // the arrow keys turn the globe, as in the editor
		PlayerPrefs.Open(prefsFile);
		Scenes.Register();
		// Reset clears SceneLoaded, so this handler has to be added after it, or the load line
		// from main_menu would go unreported.
		Engine.SceneLoaded += name => output.AppendLine("[scene " + name + " loaded]");
		Engine.LoadScene("main_menu");
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command and answers what it printed.
	public static string Do(string line)
	{
		// A null separator splits on any whitespace, so runs of spaces or tabs act as one; a blank
		// line answers "" and runs no frame.
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		switch (a[0])
		{
			case "wait":
				Engine.Run(Num(a[1]));
				break;
			case "click":
				// Commands give y from the top of the screen and the input takes it from the
				// bottom: on a 640-high screen "click 100 40" puts the mouse at y 600.
				var at = new Vector3(Num(a[1]), Screen.height - Num(a[2]), 0);
				// Press and release fall in separate frames, so button-down and button-up are each
				// seen in exactly one frame.
				Input.SetMouse(at, true, false);
				Engine.Frame();
				Input.SetMouse(at, false, true);
				Engine.Frame();
				break;
			case "drag":
				Drag(Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4]));
				break;
			case "key":
				// An unknown key name throws ArgumentException, which Main reports as a bad
				// command.
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
				float seconds = Num(a[2]);
				Input.SetKey(key, true);
				Engine.Run(seconds);
				Input.SetKey(key, false);
				break;
			case "screen":
				ShowScreen();
				break;
			case "prefs":
				foreach (KeyValuePair<string, object> p in PlayerPrefs.All) output.AppendLine(p.Key + " = " + p.Value);
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				output.AppendLine("commands: wait SECONDS | click X Y | drag X Y DX DY | key NAME SECONDS | screen | prefs | quit");
				break;
		}
		// Everything appended since the last command, scene-load lines included, belongs to this
		// answer; clearing keeps it out of the next one.
		string text = output.ToString();
		output.Clear();
		return text;
	}

	/// <summary>
	/// Ten Moved frames of one tenth of the drag each, between a Began frame and an Ended frame.
	/// With height 640, "drag 100 100 50 30" starts at (100,540), moves (5,-3) a frame and ends at
	/// (150,510).
	/// </summary>
	static void Drag(float x, float y, float dx, float dy)
	{
		const int steps = 10;
		var start = new Vector2(x, Screen.height - y);
		var delta = new Vector2(dx / steps, -dy / steps);
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = start });
		Engine.Frame();
		for (int i = 1; i <= steps; i++)
		{
			Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(start.x + delta.x * i, start.y + delta.y * i), deltaPosition = delta });
			Engine.Frame();
		}
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(x + dx, Screen.height - y - dy) });
		Engine.Frame();
	}

	/// <summary>
	/// True when the rect overlaps the screen at all, not only when it lies wholly inside.
	/// </summary>
	static bool OnScreen(Rect r) { return r.x < Screen.width && r.y < Screen.height && r.x + r.width > 0 && r.y + r.height > 0; }

	/// <summary>
	/// An object counts as shown only if it and every ancestor are active.
	/// </summary>
	static bool Shown(GameObject go)
	{
		for (Transform t = go.transform; t; t = t.parent)
			if (!t.gameObject.active) return false;
		return true;
	}

	static bool ScreenPoint(Vector3 world, out int x, out int y)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		x = (int)p.x;
		// Flipped back to a top-left origin to match the click and drag commands; fractions are
		// truncated.
		y = (int)(Screen.height - p.y);
		return x >= 0 && y >= 0 && x < Screen.width && y < Screen.height;
	}

	static void ShowScreen()
	{
		output.AppendLine("-- screen " + Application.loadedLevelName + " --");
		// Draws with alpha 0.01 or less are left out.
		foreach (GUI.Drawn d in GUI.lastPass.Where(d => d.alpha > 0.01f && OnScreen(d.rect)))
		{
			string what = d.kind;
			if (d.style != null) what += " " + d.style;
			if (!string.IsNullOrEmpty(d.texture)) what += " " + d.texture;
			if (!string.IsNullOrEmpty(d.text)) what += " \"" + d.text.Trim() + "\"";
			if (d.kind == "toggle") what += d.value > 0 ? " on" : " off";
			if (d.kind == "slider") what += " = " + Math.Round(d.value);
			output.AppendLine(what + " at " + d.rect);
		}
		Camera cam = Camera.main;
		if (!cam) return;
		var soldiers = new Dictionary<Transform, int>();
		foreach (GameObject go in Engine.Objects.Where(Shown))
		{
			int x, y;
			if (go.GetComponent(typeof(TextMesh)) is TextMesh text && text.text != "" && ScreenPoint(go.transform.position, out x, out y))
				output.AppendLine("text \"" + text.text + "\" at " + x + "," + y);
			if (go.GetComponent(typeof(GUIText)) is GUIText guiText && guiText.enabled && guiText.text != "")
				output.AppendLine("guitext \"" + guiText.text + "\"");
			// Models that share the camera's root move with the camera and are not listed.
			if (go.GetComponent(typeof(Renderer)) && go.transform.root != cam.transform.root && ScreenPoint(go.transform.position, out x, out y))
				output.AppendLine("model " + go.name.Replace("(Clone)", "") + " at " + x + "," + y);
			if (go.GetComponent(typeof(AudioSource)) is AudioSource audio && audio.isPlaying)
				output.AppendLine("sound " + audio.clip.name);
			if (go.GetComponent(typeof(LinkedSpriteManager)) is LinkedSpriteManager sprites)
			{
				// Soldiers are counted per group, which is the parent of each sprite's client.
				// Each group gets one line at the group's position.
				foreach (Sprite s in sprites.sprites.Where(s => s.client && s.client.transform.parent))
				{
					Transform group = s.client.transform.parent;
					soldiers[group] = soldiers.TryGetValue(group, out int n) ? n + 1 : 1;
				}
			}
		}
		foreach (KeyValuePair<Transform, int> g in soldiers)
		{
			if (ScreenPoint(g.Key.position, out int x, out int y)) output.AppendLine("soldiers " + g.Value + " at " + x + "," + y);
		}
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : "ivorytower_prefs.txt";
		// The log sits beside the prefs file: "ivorytower_prefs.txt" gives "ivorytower_prefs.log".
		Console.SetError(new StreamWriter(Path.ChangeExtension(prefs, ".log")) { AutoFlush = true }); // the player's log, as Unity's output_log.txt
		Host.Start(prefs);
		// Run(0) runs no frame; this only flushes the line the scene load printed during Start.
		Console.Write(Host.Do("wait 0"));
		// "help" is not a command, so it answers the command list.
		Console.WriteLine("Ivory Tower: " + Host.Do("help").Trim());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try { Console.Write(Host.Do(line)); }
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line.Trim() + "; " + Host.Do("help").Trim());
			}
		}
		Console.WriteLine("[quit]");
	}
}
