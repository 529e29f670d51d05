// Start of be! on the stand-in for Unity's engine: builds the scene and runs the frame loop on input commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main() => Run(Console.In);

	/// <summary>
	/// Resets all static engine state, builds one camera object carrying every app component and
	/// the prefabs they copy from, runs one frame, then runs one command per input line until the
	/// reader returns null.
	/// </summary>
	public static void Run(TextReader commands)
	{
		Scene.Reset();
		IntVector3.Scale = 1f;
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>().orthographicSize = 60;
		BeCore be = cam.AddComponent<BeCore>();
		cam.AddComponent<GUIController>();
		cam.AddComponent<ColorPalletModel>();
		// Prefab fields must be set before the first Frame, because Start methods run there and
		// SelectRectModel's Start instantiates its prefab at once.
		cam.AddComponent<VoxelsController>().prefabOfVoxel = Prefab("Voxel", new Color(1, 1, 1), true);
		cam.AddComponent<SelectRectModel>().prefabOfSelectRect = Prefab("SelectRect", new Color(0, 1, 1, 0.3f));
		cam.AddComponent<CameraControllerEx>();
		be.prefabOfSelectOne = Prefab("SelectOne", new Color(1, 1, 0, 0.5f));
		be.prefabOfHitPlane = Prefab("HitPlane", new Color(0.5f, 0.5f, 1, 0.2f), true);
		be.prefabOfHitPlane.layer = 8;
		be.prefabOfHitPlane.transform.localScale = new Vector3(1000, 0, 1000);
		be.prefabOfAxisX = Prefab("AxisX", new Color(1, 0, 0), false, true);
		be.prefabOfAxisY = Prefab("AxisY", new Color(0, 1, 0), false, true);
		be.prefabOfAxisZ = Prefab("AxisZ", new Color(0, 0, 1), false, true);
		be.prefabOfRuler = Prefab("Ruler", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		cam.transform.position = new Vector3(0, 60, -100);
		cam.transform.LookAt(Vector3.zero);
		Scene.Frame();
		string line;
		while ((line = commands.ReadLine()) != null) {
			line = line.Trim();
			if (line == "" || line[0] == '#')
				continue;
			try {
				Command(line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("cannot read: " + line);
			}
		}
	}

	/// <summary>
	/// Builds a template object kept out of Scene.objects, so Frame, Raycast and the screen listing
	/// skip it; it gets a Diffuse material of the given colour on a Renderer, or on a LineRenderer
	/// when line is set, plus a BoxCollider when collider is set.
	/// </summary>
	static GameObject Prefab(string name, Color color, bool collider = false, bool line = false)
	{
		GameObject o = new GameObject(name);
		Scene.objects.Remove(o);
		o.AddComponent<MeshFilter>();
		(line ? o.AddComponent<LineRenderer>() : o.AddComponent<Renderer>()).sharedMaterial = new Material(Shader.Find("Diffuse")) { color = color };
		if (collider)
			o.AddComponent<BoxCollider>();
		return o;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Command(string line)
	{
		// Splits at the first space only: "drag right 10 -5" gives command drag, a = "right 10 -5"
		// and p = [right, 10, -5], and repeated spaces leave no empty entries in p.
		string[] w = line.Split(' ', 2);
		string a = w.Length > 1 ? w[1].Trim() : "";
		string[] p = a.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0]) {
		case "move":
			Input.mousePosition = new Vector3(F(p[0]), F(p[1]), 0);
			Scene.Frame();
			break;
		case "click":
			Mouse(a == "" ? "left" : a, null);
			break;
		case "drag":
			// The two numbers are added to the current mouse position rather than replacing it.
			Mouse(p[0], new Vector3(F(p[1]), F(p[2]), 0));
			break;
		case "key":
			KeyCode?[] ks = a.Split('+').Select(Key).ToArray();
			if (ks.Contains(null)) {
				Console.WriteLine("no key named " + a);
				break;
			}
			KeyCode k = ks[^1].Value;
			// Modifiers already held by a hold command are left out, so they are neither pressed
			// again nor released afterwards.
			KeyCode[] mods = ks[..^1].Select(m => m.Value).Where(m => !Input.held.Contains(m)).ToArray();
			// Uses three frames: modifiers and key go down together, the key comes up next and the
			// modifiers last, so the key's release is still seen with its modifiers held.
			Press(mods.Append(k).ToArray(), true);
			Press(new[] { k }, false);
			if (mods.Length > 0)
				Press(mods, false);
			break;
		case "hold":
		case "release":
			if (Key(a) is KeyCode h)
				Press(new[] { h }, w[0] == "hold");
			else
				Console.WriteLine("no key named " + a);
			break;
		case "wheel":
			Input.wheel = F(a);
			Scene.Frame();
			break;
		case "gui":
			// "Save#2" clicks the second control captioned Save in the next frame; when the text
			// after the last # is no integer, as in "Load#x", the whole text is the caption and
			// the first match is clicked.
			int i = a.LastIndexOf('#');
			bool numbered = i >= 0 && int.TryParse(a[(i + 1)..], out GUI.pendingN);
			GUI.pending = numbered ? a[..i] : a;
			if (!numbered)
				GUI.pendingN = 1;
			Click(a);
			break;
		case "slider":
			// Sliders have no caption, so an empty caption plus pendingSlider picks the slider
			// drawn p[0]-th in the frame, counting from 1, as screen numbers them.
			GUI.pending = "";
			GUI.pendingSlider = true;
			GUI.pendingN = int.Parse(p[0]);
			GUI.pendingValue = F(p[1]);
			Click("slider " + p[0]);
			break;
		case "frames":
			for (int n = int.Parse(a); n > 0; n--)
				Scene.Frame();
			break;
		case "screen":
			foreach (string c in GUI.controls)
				Console.WriteLine(c);
			foreach (GameObject o in Scene.objects)
				if (o.activeSelf && o.renderer is Renderer r && r.enabled)
					Console.WriteLine($"object {o.name} {o.transform.position} {r.sharedMaterial.color}");
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	/// <summary>
	/// "7" maps to Alpha7; other names must start with a letter and match a KeyCode name in any
	/// case, so "escape" gives Escape while "12" and "" give null.
	/// </summary>
	static KeyCode? Key(string k) => k switch {
		"ctrl" => KeyCode.LeftControl,
		"shift" => KeyCode.LeftShift,
		"alt" => KeyCode.LeftAlt,
		"up" => KeyCode.UpArrow,
		"down" => KeyCode.DownArrow,
		"left" => KeyCode.LeftArrow,
		"right" => KeyCode.RightArrow,
		_ when k.Length == 1 && char.IsDigit(k[0]) => KeyCode.Alpha0 + (k[0] - '0'),
		_ when k != "" && char.IsLetter(k[0]) && Enum.TryParse(k, true, out KeyCode c) => c,
		_ => null
	};

	/// <summary>
	/// Every key changes state in one frame; Input.EndFrame clears down and up after it, so
	/// GetKeyDown and GetKeyUp are true for just that frame.
	/// </summary>
	static void Press(KeyCode[] keys, bool down)
	{
		foreach (KeyCode k in keys) {
			if (down)
				Input.held.Add(k);
			else
				Input.held.Remove(k);
			(down ? Input.down : Input.up).Add(k);
		}
		Scene.Frame();
	}

	/// <summary>
	/// Index 0, 1 or 2 for left, right, middle; a press frame, an optional move frame with the
	/// button still held, then a release frame.
	/// </summary>
	static void Mouse(string button, Vector3? move)
	{
		int b = Array.IndexOf(new[] { "left", "right", "middle" }, button);
		if (b < 0) {
			Console.WriteLine("no mouse button named " + button);
			return;
		}
		Input.buttons[b] = Input.buttonsDown[b] = true;
		Scene.Frame();
		if (move is Vector3 m) {
			Input.mousePosition += m;
			Scene.Frame();
		}
		Input.buttons[b] = false;
		Input.buttonsUp[b] = true;
		Scene.Frame();
	}

	static void Click(string name)
	{
		Scene.Frame();
		if (!GUI.done)
			Console.WriteLine("no control named " + name);
		// Cleared before the second frame so the same control is not clicked twice.
		GUI.pending = null;
		GUI.pendingSlider = false;
		Scene.Frame(); // the repaint after the click, as Unity's next GUI event
	}
}
