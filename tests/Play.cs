using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays a scene with one of the example's input files, as the README's command does.</summary>
static class Play
{
	public static Host Scene(string scene, string input = null)
	{
		Host host = new Host(scene);
		if (input != null) host.Input(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "input", input)));
		return host;
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	/// <summary>The screen line of the object at the path.</summary>
	public static string Line(string path)
	{
		return Engine.Screen().Split('\n').FirstOrDefault(l => l.StartsWith(path + " ")) ?? "";
	}

	/// <summary>How many objects stand at the path on the screen.</summary>
	public static int Count(string path)
	{
		return Engine.Screen().Split('\n').Count(l => l.StartsWith(path + " "));
	}

	public static void NoExceptions() { Assert.DoesNotContain(Engine.log, l => l.Contains("Exception")); }
}
