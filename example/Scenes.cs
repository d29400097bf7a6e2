// The scenes the example builds in code: only the objects and prefabs the scripts need, wired the way
// the scripts expect. Objects are built inactive, then activated, as a scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Maps each scene name to its builder; the lab entries wrap Lab in lambdas that bind the
	/// script and its siblings. The collection initializer adds with Add, so a repeated key throws
	/// when the class is first used.
	/// </summary>
	static readonly Dictionary<string, Action> all = new Dictionary<string, Action>
	{
		{ "tactical", Tactical },
		{ "demo", Demo },
		{ "splash", Splash },
		{ "network", Network },
		{ "shipyard", Shipyard },
		{ "lab:Laser", LaserLab },
		{ "lab:orthrotationtest", OrthRotationLab },
		{ "lab:ShieldTest", ShieldLab },
		{ "lab:CursorLevel", CursorLevelLab },
		{ "lab:Temp", () => Activate(Make("Temp", null, typeof(Temp))) },
		{ "lab:AstarDrive", () => Lab(typeof(AstarDrive), null) },
		{ "lab:BPhysics", () => Lab(typeof(BPhysics), BPhysicsLab, typeof(BoxCollider), typeof(ShipInstructions), typeof(NavPath), typeof(ShipWidget)) },
		{ "lab:GeneticSteer", () => Lab(typeof(GeneticSteer), null) },
		{ "lab:GeneticSteerII", () => Lab(typeof(GeneticSteerII), null) },
		{ "lab:SteeringComplex", () => Lab(typeof(SteeringComplex), null, typeof(PathGui), typeof(BoxCollider)) },
		{ "lab:Neurons", () => Lab(typeof(Neurons), null) },
		{ "lab:Recind_AutoSteer", () => Lab(typeof(Recind_AutoSteer), null) },
	};

	public static IEnumerable<string> Names { get { return all.Keys; } }

	public static void Register()
	{
		// Host runs this each time it is constructed, before Engine.Reset and the scene load.
		foreach (KeyValuePair<string, Action> s in all) Engine.RegisterScene(s.Key, s.Value);
	}

	/// <summary>An object with the components, under the parent; a root starts inactive.</summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Only a root is deactivated; a child follows the activity of the root it hangs under, so
		// a whole tree waits for Activate on its root.
		if (parent == null) go.SetActive(false);
		else
		{
			go.transform.parent = parent.transform;
			// Setting parent keeps the world position, so local position and scale are reset:
			// under an unrotated parent at (0, 0, -30), a child made at the world origin would
			// otherwise sit at local (0, 0, 30).
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		// For a root this is its world position; for a child it is relative to the parent, whose
		// origin the reset above placed it at.
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Get<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	/// <summary>A blank placeholder texture with a size.</summary>
	static Texture Tex(string name, int width = 64, int height = 64)
	{
		return new Texture { name = name, width = width, height = height };
	}

	/// <summary>
	/// Each texture takes the default 64 by 64 size, in the order of the names.
	/// </summary>
	static Texture[] Texs(params string[] names) { return names.Select(n => Tex(n)).ToArray(); }

	static Transform Prefab(GameObject go) { return Engine.Prefab(go).transform; }

	/// <summary>What takes a ship's place at its maximum damage: explosions, then the wreck whose
	/// parts fly apart.</summary>
	static Transform Destruct()
	{
		GameObject d = Make("Destruct", null, typeof(DestructionScript));
		GameObject explosions = Make("Explosions", d);
		// Children made by Make are active themselves, so Blast, Debris and Wreck are switched off
		// one by one and stay off once the Destruct root is activated.
		Make("Blast", explosions, typeof(Light), typeof(CatastrophicLightScript)).SetActive(false);
		Make("Debris", explosions, typeof(ParticleSystem), typeof(LaserHeadExplosion)).SetActive(false);
		GameObject wreck = Make("Wreck", d, typeof(DestroyedShipScript));
		wreck.SetActive(false);
		Transform[] parts = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			// i * 2 - 1 puts the two parts at x -1 and +1, either side of the wreck's centre.
			GameObject part = Make("Part", wreck, new Vector3(i * 2 - 1, 0, 0), typeof(Rigidbody), typeof(MeshRenderer));
			parts[i] = part.transform;
			Get<Rigidbody>(part).mass = 10;
			Get<MeshRenderer>(part).material.SetTexture("_LightMap", Tex("wreck-clean"));
			Get<MeshRenderer>(part).material.SetFloat("_GlowPower", 9);
		}
		DestroyedShipScript script = Get<DestroyedShipScript>(wreck);
		script.meshNodes = parts;
		script.lightmap = Tex("wreck-lightmap");
		script.glowmap = Tex("wreck-glowmap");
		Get<DestructionScript>(d).explosions = explosions.transform;
		Get<DestructionScript>(d).replacement = wreck.transform;
		return Prefab(d);
	}

	static void Activate(params GameObject[] roots) { Engine.Activate(roots); }
}
