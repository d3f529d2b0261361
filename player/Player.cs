// The player: does the host's part of Unity for this build. It loads a scene, runs frames and passes on what is typed:
//   tree [path] | click path | send path Method [arg] | drag path dx dy | key Name | frames n | wait seconds | prefs | quit
// (prefs also prints the game-services user, achievements, scores and the scheduled notifications of the stand-ins)
// Each scene is the view file player/scenes/<name>.scene (the view format of the prefabs), built into the scene when loaded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
	public static TextWriter output = Console.Out;

	public static void Main(string[] args)
	{
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line)) break;
		}
		Application.Quit();
	}

	// Hands scene loads to the player and opens the first scene.
	public static void Start(string scene = "Intro")
	{
		EngineLoop.sceneBuilder = BuildScene;
		SceneManager.LoadNow(scene);
		EngineLoop.Frame();
	}

	public static void BuildScene(string name)
	{
		using (Stream s = typeof(Player).Assembly.GetManifestResourceStream("scenes." + name + ".scene"))
		{
			if (s == null) { Debug.LogWarning("player: no view for scene " + name); return; }
			string text = new StreamReader(s).ReadToEnd();
			// The view's top objects become the scene's roots; then they wake as a loaded scene does.
			GameObject view = PrefabView.Build(text, name, "scene " + name);
			var roots = view.transform.Cast<Transform>().Select(t => t.gameObject).ToList();
			foreach (GameObject go in roots) go.transform.SetParentRaw(null);
			foreach (GameObject go in roots) EngineLoop.Activate(go);
		}
	}

	// Runs one typed command; false when the player should stop.
	public static bool Run(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		try
		{
			switch (a[0])
			{
			case "quit": return false;
			case "tree": Tree(a.Length > 1 ? Find(Rest(a, 1)) : null); break;
			case "click":
				{
					GameObject go = Find(Rest(a, 1));
					UICamera.Tap(go);
					EngineLoop.Frame();
					output.WriteLine("clicked " + go.transform.GetPath());
					break;
				}
			case "send":
				{
					// the path may hold spaces: the longest start of the line that names an object
					int m = a.Length - 1;
					while (m > 2 && TryFind(string.Join(" ", a, 1, m - 1)) == null) m--;
					GameObject go = Find(string.Join(" ", a, 1, m - 1));
					object arg = a.Length > m + 1 ? (object)Rest(a, m + 1) : null;
					go.SendMessage(a[m], arg, SendMessageOptions.RequireReceiver);
					EngineLoop.Frame();
					output.WriteLine("sent " + a[m] + " to " + go.transform.GetPath());
					break;
				}
			case "drag":
				{
					GameObject go = Find(string.Join(" ", a, 1, a.Length - 3));
					float dx = float.Parse(a[a.Length - 2], CultureInfo.InvariantCulture), dy = float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture);
					UICamera.Drag(go, new Vector2(dx, dy));
					EngineLoop.Frame();
					output.WriteLine("dragged " + go.name + " by " + dx + "," + dy);
					break;
				}
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				EngineLoop.Frames(2);
				output.WriteLine("key " + a[1]);
				break;
			case "frames":
				EngineLoop.Frames(int.Parse(a[1]));
				output.WriteLine("ran " + a[1] + " frames, time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s, scene " + SceneManager.GetActiveScene().name);
				break;
			case "wait":
				EngineLoop.Wait(float.Parse(a[1], CultureInfo.InvariantCulture));
				output.WriteLine("waited " + a[1] + "s, scene " + SceneManager.GetActiveScene().name);
				break;
			case "prefs":
				foreach (var p in PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal)) output.WriteLine(p.Key + " = " + p.Value.Substring(2));
				output.WriteLine(VoxelBusters.NativePlugins.GameServices.Describe());
				output.WriteLine(VoxelBusters.NativePlugins.NotificationService.Describe());
				break;
			default:
				output.WriteLine("commands: tree [path] | click path | send path Method [arg] | drag path dx dy | key Name | frames n | wait seconds | prefs | quit");
				break;
			}
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + e.Message);
		}
		return true;
	}

	static string Rest(string[] a, int from) { return string.Join(" ", a, from, a.Length - from); }

	// An active object by its path (or its name), else any object whose full path is given.
	public static GameObject Find(string path)
	{
		GameObject found = TryFind(path);
		if (found == null) throw new Exception("no object " + path);
		return found;
	}

	static GameObject TryFind(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null) return go;
		foreach (GameObject root in EngineLoop.Roots)
		{
			if (root.name == path) return root;
			if (path.StartsWith(root.name + "/"))
			{
				Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
				if (t != null) return t.gameObject;
			}
		}
		return null;
	}

	static void Tree(GameObject from)
	{
		output.WriteLine("scene " + SceneManager.GetActiveScene().name);
		if (from != null) Print(from.transform, 0);
		else foreach (GameObject root in EngineLoop.Roots.ToArray()) if (root.activeInHierarchy) Print(root.transform, 0);
	}

	static void Print(Transform t, int depth)
	{
		var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
		var parts = new List<string>();
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if (c is Transform) continue;
			string shown = Shown(c);
			parts.Add(c.GetType().Name + (c is Behaviour b && !b.enabled ? "(off)" : "") + (shown != null ? " " + shown : ""));
		}
		if (parts.Count > 0) sb.Append(" [").Append(string.Join(", ", parts)).Append(']');
		output.WriteLine(sb.ToString());
		foreach (Transform c in t) if (c.gameObject.activeSelf) Print(c, depth + 1);
	}

	// What a widget shows: label text, sprite name, progress value; an animator's last trigger.
	static string Shown(Component c)
	{
		if (c is Animator anim) return anim.state != null ? "\"" + anim.state + "\"" : null;
		string member = c is UILabel ? "text" : c is UISprite ? "spriteName" : c is UIProgressBar ? "value" : null;
		if (member == null) return null;
		object v = c.GetType().GetProperty(member)?.GetValue(c) ?? c.GetType().GetField(member)?.GetValue(c);
		return v is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : "\"" + (v ?? "").ToString().Replace("\n", "\\n") + "\"";
	}
}
