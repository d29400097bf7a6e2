// The lab rigs: one experimental script on a ship with a rigidbody, a main camera looking down on
// the ground plane, and what the script's fields and siblings name.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A ship carrying the script and its siblings, with the path renderer prefab the script
	/// names; wire sets the rest before the rig wakes.</summary>
	static void Lab(Type script, Action<GameObject> wire, params Type[] siblings)
	{
		Transform pathRenderer = Prefab(Make("PathRenderer", null, typeof(PathMesher), typeof(MeshFilter), typeof(MeshRenderer)));
		GameObject camera = Make("MainCamera", null, new Vector3(0, 120, -60), typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		GameObject ship = Make("Ship", null, typeof(Rigidbody));
		ship.AddComponent(script);
		foreach (Type t in siblings) ship.AddComponent(t);
		if (script.GetField("pathRenderer") != null) script.GetField("pathRenderer").SetValue(ship.GetComponent(script), pathRenderer);
		if (wire != null) wire(ship);
		Activate(camera, ship);
	}

	/// <summary>The timed-order rig: the ship's instructions, nav path and ship widget, a nav widget
	/// prototype with its needle, and the TextObject prefab that NavPath loads.</summary>
	static void BPhysicsLab(GameObject ship)
	{
		GameObject widget = Make("NavWidget", null, typeof(NavWidget), typeof(MeshRenderer));
		GameObject needle = Make("Needle", widget, new Vector3(0, 0, 3), typeof(NavWidgetNeedle), typeof(LineRenderer), typeof(SphereCollider));
		Get<NavWidgetNeedle>(needle).navWidgetRoot = widget.transform;
		Get<ShipInstructions>(ship).widgetPrototype = Prefab(widget);
		Engine.RegisterResource("TextObject", Engine.Prefab(Make("TextObject", null, typeof(TextMesh), typeof(SpaceText))));
	}
}
