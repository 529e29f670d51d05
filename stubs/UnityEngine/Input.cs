// Stand-in for Unity's engine: keyboard, mouse and wheel, set frame by frame by the player.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds only a few keys, numbered in order; Unity's KeyCode values differ, with A being 97.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Delete, Escape, PageUp, PageDown, UpArrow, DownArrow, LeftArrow, RightArrow,
		LeftControl, RightControl, LeftShift, RightShift, LeftAlt, RightAlt,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		public static Vector3 mousePosition;
		public static float wheel;
		public static int touchCount => 0;

		static KeyCode Code(string name) => char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : Enum.Parse<KeyCode>(name, true);
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKey(string name) => GetKey(Code(name));
		public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
		public static bool GetKeyUp(string name) => GetKeyUp(Code(name));
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttonsDown[button];
		public static bool GetMouseButtonUp(int button) => buttonsUp[button];
		/// <summary>
		/// Every other axis gives 0 here; Unity reads set-up axes and throws for other names.
		/// </summary>
		public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? wheel : 0;

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			Array.Clear(buttonsDown);
			Array.Clear(buttonsUp);
			wheel = 0;
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			Array.Clear(buttons);
			mousePosition = Vector3.zero;
		}
	}
}
