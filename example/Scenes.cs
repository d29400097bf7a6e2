// The scenes the example builds in code: only the objects and prefabs each job needs, wired the way
// the scripts expect. Objects are built inactive, then activated, as a scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, Action> all = new Dictionary<string, Action>
	{
		{ "lab:Temp", () => Activate(Make("Temp", null, typeof(Temp))) },
	};

	public static IEnumerable<string> Names { get { return all.Keys; } }

	public static void Register()
	{
		foreach (KeyValuePair<string, Action> s in all) Engine.RegisterScene(s.Key, s.Value);
	}

	/// <summary>An inactive object with the components, under the parent.</summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent.transform;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static void Activate(params GameObject[] roots)
	{
		foreach (GameObject go in roots) go.SetActive(true);
	}
}
