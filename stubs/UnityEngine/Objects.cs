// Stand-in for Unity's engine: objects, components, materials, textures and small services.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in memory: game objects keep a component list with the
	/// transform first, and every new one is added to Scene.objects.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject works as the original here, since the cast throws otherwise; Unity
			// also clones components and other assets.
			GameObject s = (GameObject)original, g = new GameObject(s.name + "(Clone)") { layer = s.layer };
			g.SetActive(s.activeSelf);
			g.components.Clear();
			foreach (Component c in s.components) {
				Component n = c.Copy();
				n.gameObject = g;
				g.components.Add(n);
			}
			return g;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Camera camera => gameObject.camera;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;

		internal override Component Copy()
		{
			LineRenderer c = (LineRenderer)base.Copy();
			c.positions = (Vector3[])positions.Clone();
			return c;
		}
	}

	public class MeshFilter : Component { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader, where Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public Material(Shader shader) { }
		public Material(Material source) { color = source.color; }
	}

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		public Color GetPixel(int x, int y) => pixels[y * width + x];
		/// <summary>
		/// Does nothing here; Unity uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			ImageResult r;
			try {
				r = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			width = r.Width;
			height = r.Height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) {
				byte[] d = r.Data;
				pixels[(height - 1 - i / width) * width + i % width] = new Color(d[4 * i] / 255f, d[4 * i + 1] / 255f, d[4 * i + 2] / 255f, d[4 * i + 3] / 255f);
			}
			return true;
		}
	}

	public class SerializeField : Attribute { }

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	public static class Application
	{
		public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth here; Unity measures each frame.
		/// </summary>
		public const float deltaTime = 1 / 60f;
	}

	public static class Screen
	{
		public const int width = 1280, height = 800;
	}
}
