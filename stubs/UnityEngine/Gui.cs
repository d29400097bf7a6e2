// A plain stand-in for the Unity engine: immediate-mode GUI that records what it draws and answers
// clicks of the left button; GUILayout stacks fixed-height rows down the current window.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		internal static readonly List<string> drawn = new List<string>();
		internal static string typed;
		static readonly Stack<Vector2> origins = new Stack<Vector2>();
		static Vector2 origin;
		internal static Rect layoutArea;
		internal static float layoutY;

		/// <summary>Set once a control has taken this frame's click, as the engine uses the event up.</summary>
		static bool clickUsed;

		internal static void BeginFrame() { drawn.Clear(); clickUsed = false; }

		internal static void BeginScript()
		{
			origins.Clear();
			origin = Vector2.zero;
			layoutArea = new Rect(0, 0, Screen.width, Screen.height);
			layoutY = 0;
		}

		/// <summary>The rectangle on the screen, top-left origin.</summary>
		internal static Rect Absolute(Rect r) { return new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height); }

		internal static bool MouseIn(Rect screenRect)
		{
			return screenRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		internal static void Record(string kind, string text, Rect screenRect)
		{
			drawn.Add(kind + (text == null ? "" : " \"" + text + "\"") + " " + screenRect);
		}

		/// <summary>A click: the left button released inside the rectangle; the first control to take it uses it up.</summary>
		internal static bool Clicked(Rect screenRect)
		{
			if (clickUsed || !Input.GetMouseButtonUp(0) || !MouseIn(screenRect)) return false;
			return clickUsed = true;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode mode, bool alphaBlend, float aspect)
		{
			Record("texture", image == null ? "null" : image.name, Absolute(position));
		}

		public static void Label(Rect position, string text) { Record("label", text, Absolute(position)); }
		public static void Box(Rect position, string text) { Record("box", text, Absolute(position)); }

		public static bool Button(Rect position, string text)
		{
			Rect r = Absolute(position);
			Record("button", text, r);
			return Clicked(r);
		}

		public static void BeginGroup(Rect position)
		{
			origins.Push(origin);
			origin = new Vector2(origin.x + position.x, origin.y + position.y);
		}

		public static void EndGroup() { origin = origins.Pop(); }

		/// <summary>Draws the window and calls its function inside it.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string title)
		{
			Rect r = Absolute(clientRect);
			Record("window", title, r);
			Rect area = layoutArea;
			float y = layoutY;
			BeginGroup(clientRect);
			layoutArea = r;
			layoutY = 20;
			func(id);
			EndGroup();
			layoutArea = area;
			layoutY = y;
			return clientRect;
		}
	}

	public static class GUILayout
	{
		const float rowHeight = 22, padding = 4;

		static Rect NextRow()
		{
			Rect area = GUI.layoutArea;
			Rect r = new Rect(area.x + padding, area.y + GUI.layoutY, area.width - 2 * padding, rowHeight - 2);
			GUI.layoutY += rowHeight;
			return r;
		}

		public static void Label(string text) { GUI.Record("label", text, NextRow()); }

		public static bool Button(string text)
		{
			Rect r = NextRow();
			GUI.Record("button", text, r);
			return GUI.Clicked(r);
		}

		/// <summary>The text, or what the host typed while the mouse was over the field.</summary>
		public static string TextField(string text, int maxLength)
		{
			Rect r = NextRow();
			text = Typed(text, maxLength, r);
			GUI.Record("textfield", text, r);
			return text;
		}

		public static string PasswordField(string password, char mask, int maxLength)
		{
			Rect r = NextRow();
			password = Typed(password, maxLength, r);
			GUI.Record("passwordfield", new string(mask, password.Length), r);
			return password;
		}

		static string Typed(string text, int maxLength, Rect r)
		{
			if (GUI.typed == null || !GUI.MouseIn(r)) return text;
			return GUI.typed.Length > maxLength ? GUI.typed.Substring(0, maxLength) : GUI.typed;
		}

		/// <summary>Follows the mouse while the left button is held on it.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue)
		{
			Rect r = NextRow();
			if (Input.GetMouseButton(0) && GUI.MouseIn(r))
				value = leftValue + Mathf.Clamp01((Input.mousePosition.x - r.x) / r.width) * (rightValue - leftValue);
			GUI.Record("slider", value.ToString("F2"), r);
			return value;
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			return GUI.Window(id, screenRect, func, text);
		}
	}
}
