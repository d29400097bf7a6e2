// A plain stand-in for the Unity engine: time, input, screen, log, application and resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameTime;
		internal static bool inFixedStep;
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 seconds in this stub and it cannot be set, unlike Unity, where
		/// fixedDeltaTime can be assigned.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }

		/// <summary>Scaled frame time; inside FixedUpdate the fixed step.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameTime * timeScale; } }
	}

	public enum KeyCode { None, Comma, Period, Escape, LeftShift, Z }

	/// <summary>Input as the host set it for this frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		/// <summary>Key names as the engine spells them: "left shift" and KeyCode.LeftShift are one key.</summary>
		internal static string Normalize(string name)
		{
			string n = name.Replace(" ", "").ToLowerInvariant();
			return n == "comma" ? "," : n == "period" ? "." : n;
		}

		public static bool GetKey(string name) { return held.Contains(Normalize(name)); }
		public static bool GetKey(KeyCode key) { return GetKey(key.ToString()); }
		public static bool GetKeyDown(string name) { return down.Contains(Normalize(name)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool anyKeyDown { get { return down.Count > 0 || Array.IndexOf(buttonsDown, true) >= 0; } }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		public static float GetAxis(string name)
		{
			float v;
			return axes.TryGetValue(name, out v) ? v : 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1024 by 768 in this stub, unlike Unity, which reports the real size of the
		/// window.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// These draw nothing in this stub, unlike Unity, which draws the lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 direction) { }
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class Application
	{
		internal static object levelToLoad;
		public static int loadedLevel { get; internal set; }

		/// <summary>The host builds that scene at the end of the frame.</summary>
		public static void LoadLevel(int index) { levelToLoad = index; }
		public static void LoadLevel(string name) { levelToLoad = name; }
		public static void Quit() { Engine.quit = true; Engine.Log("Application.Quit"); }
		/// <summary>
		/// Only logs the address in this stub, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("Application.OpenURL " + url); }

		/// <summary>Writes the screen, as text, to that file.</summary>
		public static void CaptureScreenshot(string file)
		{
			// Writes the screen as text in this stub, unlike Unity, which saves an image.
			File.WriteAllText(file, Engine.Screen());
			Engine.Log("Application.CaptureScreenshot " + file);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		/// <summary>A prefab the host registered under the name, or a TextAsset from the Resources folder, else null.</summary>
		public static Object Load(string path)
		{
			Object o;
			if (prefabs.TryGetValue(path, out o)) return o;
			foreach (string ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
			return null;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// Frees nothing in this stub, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}
}
