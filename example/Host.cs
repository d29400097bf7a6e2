// The example host: does the engine's part of loading a scene and playing it frame by frame on the
// stand-in engine, with input from an input file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

public class Host
{
	readonly Dictionary<int, List<Action>> events = new Dictionary<int, List<Action>>();
	readonly HashSet<int> dumps = new HashSet<int>();
	/// <summary>Where the screen goes at each dump and at the end.</summary>
	public Action<string> screen = s => { };

	/// <summary>Starts the game anew, as a new process would, and loads the scene.</summary>
	public Host(string scene)
	{
		Scenes.Register();
		Engine.Reset();
		ResetStatics();
		Engine.LoadScene(scene);
	}

	/// <summary>The scripts' static fields back to their first values.</summary>
	static void ResetStatics()
	{
		foreach (Type t in typeof(Temp).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (t.TypeInitializer == null) continue;
			// Reflection runs a type initializer once only; a call from IL runs it again.
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	/// <summary>Reads an input file's text: one event a line, '#' starts a comment.</summary>
	public Host Input(string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] w = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
			int f = int.Parse(w[0]);
			string arg = w.Length > 2 ? w[2] : "";
			string[] a = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (w[1])
			{
				case "mouse": At(f, () => Mouse(Num(a[0]), Num(a[1]))); break;
				case "down": At(f, () => Engine.PressButton(int.Parse(a[0]))); break;
				case "up": At(f, () => Engine.ReleaseButton(int.Parse(a[0]))); break;
				case "click": Click(f, int.Parse(a[0])); break;
				case "clickon":
					At(f, () => MouseOn(a[0]));
					Click(f, a.Length > 1 ? int.Parse(a[1]) : 0);
					break;
				case "key": Hold(f, arg, 1); break;
				case "hold": Hold(f, a[0], int.Parse(a[1])); break;
				case "scroll": At(f, () => Engine.SetAxis("Mouse ScrollWheel", Num(a[0]))); break;
				case "type": At(f, () => Engine.Type(arg)); break;
				case "dump": dumps.Add(f); break;
				default: throw new FormatException("unknown input event: " + line);
			}
		}
		return this;
	}

	/// <summary>Moves the mouse; the "Mouse X" and "Mouse Y" axes take the move, as the engine scales it.</summary>
	static void Mouse(float x, float y)
	{
		Engine.SetAxis("Mouse X", (x - UnityEngine.Input.mousePosition.x) * 0.1f);
		Engine.SetAxis("Mouse Y", (y - UnityEngine.Input.mousePosition.y) * 0.1f);
		Engine.SetMouse(x, y);
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	void At(int frame, Action a)
	{
		if (!events.ContainsKey(frame)) events[frame] = new List<Action>();
		events[frame].Add(a);
	}

	void Click(int frame, int button)
	{
		At(frame, () => Engine.PressButton(button));
		At(frame + 1, () => Engine.ReleaseButton(button));
	}

	void Hold(int frame, string key, int frames)
	{
		At(frame, () => Engine.PressKey(key));
		At(frame + frames, () => Engine.ReleaseKey(key));
	}

	/// <summary>Puts the mouse on the screen point where the main camera sees the named object.</summary>
	static void MouseOn(string name)
	{
		GameObject go = GameObject.Find(name);
		Vector3? p = go == null ? null : Engine.ScreenPointOf(go);
		if (p == null) { Engine.Log("clickon: cannot see " + name); return; }
		Engine.SetMouse(p.Value.x, p.Value.y);
	}

	/// <summary>Plays the frames, applying each frame's input before it; stops early when the game quits.</summary>
	public Host Play(int frames)
	{
		for (int i = 0; i < frames && !Engine.quit; i++)
		{
			int f = Engine.frame + 1;
			List<Action> list;
			if (events.TryGetValue(f, out list)) foreach (Action a in list) a();
			Engine.Step();
			if (dumps.Contains(f)) screen("---- screen at frame " + f + " ----\n" + Engine.Screen());
		}
		return this;
	}

	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: dotnet run --project example -- <scene> [input-file] [frames]");
			Console.WriteLine("scenes: " + string.Join(", ", Scenes.Names));
			return 1;
		}
		Engine.output = Console.WriteLine;
		Host host = new Host(args[0]);
		host.screen = Console.Write;
		if (args.Length > 1 && args[1] != "" && args[1] != "-") host.Input(File.ReadAllText(args[1]));
		host.Play(args.Length > 2 ? int.Parse(args[2]) : 300);
		Console.Write("---- screen at the end, frame " + Engine.frame + " ----\n" + Engine.Screen());
		return 0;
	}
}
