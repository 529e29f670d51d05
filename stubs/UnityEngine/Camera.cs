// Stand-in for Unity's engine: the camera, ray casts against box colliders, and the scene's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get; internal set; }
		public float fieldOfView = 60, orthographicSize = 5;
		public bool isOrthoGraphic;
		public float pixelHeight => Screen.height;
		/// <summary>
		/// Each new camera becomes main here; Unity picks the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public Camera() { main = this; }

		float Aspect => (float)Screen.width / Screen.height;
		float HalfHeight(float depth) => isOrthoGraphic ? orthographicSize : depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Ray ScreenPointToRay(Vector3 p)
		{
			Transform t = transform;
			float h = HalfHeight(1), x = (p.x * 2 / Screen.width - 1) * h * Aspect, y = (p.y * 2 / Screen.height - 1) * h;
			if (isOrthoGraphic)
				return new Ray(t.position + t.rotation * new Vector3(x, y, 0), t.forward);
			return new Ray(t.position, t.rotation * new Vector3(x, y, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3((l.x / (h * Aspect) + 1) * Screen.width / 2, (l.y / h + 1) * Screen.height / 2, l.z);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Each enabled collider counts as a box of localScale size, and only point and transform
		/// get set; Unity uses real collider shapes and fills more fields.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			bool found = false;
			foreach (GameObject o in Scene.objects) {
				Collider c = o.collider;
				if (!o.activeSelf || c == null || !c.enabled || (layerMask >> o.layer & 1) == 0)
					continue;
				Transform t = o.transform;
				Quaternion q = Quaternion.Inverse(t.rotation);
				Vector3 p = q * (ray.origin - t.position), d = q * ray.direction;
				float near = float.NegativeInfinity, far = distance;
				for (int i = 0; i < 3; i++) {
					float h = Math.Abs(t.localScale[i]) / 2;
					if (Math.Abs(d[i]) < 1e-9f) {
						if (Math.Abs(p[i]) > h)
							far = -1;
					} else {
						float a = (-h - p[i]) / d[i], b = (h - p[i]) / d[i];
						near = Math.Max(near, Math.Min(a, b));
						far = Math.Min(far, Math.Max(a, b));
					}
				}
				if (near >= 0 && near <= far) {
					distance = near;
					found = true;
					hit = new RaycastHit { point = ray.origin + ray.direction * near, transform = t };
				}
			}
			return found;
		}
	}

	public static class Scene
	{
		public static List<GameObject> objects = new List<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static void Reset()
		{
			objects.Clear();
			started.Clear();
			Camera.main = null;
			Input.Reset();
			GUI.Reset();
		}

		/// <summary>
		/// Only Start, Update and OnGUI run here, once each; Unity also sends Awake and more.
		/// </summary>
		public static void Frame()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray())
				if (o.activeSelf)
					foreach (Component c in o.components)
						if (c is MonoBehaviour m && m.enabled)
							all.Add(m);
			foreach (MonoBehaviour m in all)
				if (started.Add(m))
					Call(m, "Start");
			foreach (MonoBehaviour m in all)
				Call(m, "Update");
			GUI.Begin();
			foreach (MonoBehaviour m in all)
				Call(m, "OnGUI");
			Input.EndFrame();
		}

		static void Call(MonoBehaviour m, string name)
		{
			try {
				m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
			} catch (Exception e) {
				Debug.Log(e);
			}
		}
	}
}
