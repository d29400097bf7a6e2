// The shipyard scene: a hull whose tagged nodes are fitted out, the ship built from its XML
// definition, and ships lined up from prefabs; and the small test rigs.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Shipyard()
	{
		GameObject gun = Make("Gun", null, typeof(Gun), typeof(ParticleSystem), typeof(ParticleEmitter));
		// The gun and the three models are registered as resources under the same names as their
		// prefabs.
		Engine.RegisterResource("Gun", Engine.Prefab(gun));
		foreach (string model in new[] { "HullModel", "BridgeModel", "EngineModel" })
			Engine.RegisterResource(model, Engine.Prefab(Make(model, null, typeof(MeshRenderer))));
		GameObject turret = Make("TurretProto", null, typeof(MeshRenderer));
		// The turret prototype's only child, tagged TurretGun, sits half a unit above its base.
		Make("GunMount", turret, new Vector3(0, 0.5f, 0), typeof(MeshRenderer)).tag = "TurretGun";
		GameObject turretGun = Make("GunProto", null, typeof(MeshRenderer));
		Make("Emitter", turretGun, typeof(GunEmitter), typeof(ParticleSystem));
		GameObject burn = Make("BurnEffect", null, typeof(ParticleHierachy), typeof(ParticleSystem));
		GameObject tube = Make("TubeProto", null, typeof(PlasmaCannon), typeof(LineRenderer));
		// The burn effect reaches this scene only through the tube prototype's PlasmaCannon.
		Get<PlasmaCannon>(tube).burnEffectPrefab = Prefab(burn);

		GameObject overlord = Make("Overlord", null, typeof(Overlord));
		GameObject ships = Make("Ships", null);
		GameObject ship = Make("Battleship", null, new Vector3(0, 0, -30), typeof(Ship), typeof(FitoutHull));
		Ship fitting = Get<Ship>(ship);
		fitting.hatchPrototype = Prefab(Make("HatchDoor", null, typeof(MissileHatch), typeof(MeshRenderer)));
		fitting.turretPrototype = Prefab(turret);
		fitting.turretGunPrototype = Prefab(turretGun);
		fitting.missileTubePrototype = Prefab(tube);
		fitting.plasmaColor = Color.green;
		GameObject hull = Make("Hull", ship, typeof(MeshRenderer));
		// Hull nodes are marked only by tag: one TurretBase, two Hatch and an Exhaust tagged
		// Particle with no components. The hull sits at the Battleship's origin, so TurretBase is
		// at world (0, 1, -28).
		Make("TurretBase", hull, new Vector3(0, 1, 2), typeof(MeshRenderer)).tag = "TurretBase";
		Make("HatchPort", hull, new Vector3(-1, 0.5f, 0), typeof(MeshRenderer)).tag = "Hatch";
		Make("HatchStarboard", hull, new Vector3(1, 0.5f, 0), typeof(MeshRenderer)).tag = "Hatch";
		Make("Exhaust", hull, new Vector3(0, 0, -3)).tag = "Particle";
		GameObject defs = Make("ShipDefs", null, typeof(ShipDefs));

		GameObject lineup = Make("LineUp", null, new Vector3(-20, 0, 40), typeof(ShipLinearSpeeds));
		GameObject centre = Make("OrbitCentre", null, new Vector3(0, 5, 100));
		ShipLinearSpeeds speeds = Get<ShipLinearSpeeds>(lineup);
		speeds.orbitCentre = centre.transform;
		speeds.spacing = 20;
		// Three prefabs in the order Corvette, Frigate, Cruiser, each a bare MeshRenderer object
		// named after its type.
		speeds.shipPrefabs = new[] { "Corvette", "Frigate", "Cruiser" }.Select(n => Prefab(Make(n, null, typeof(MeshRenderer)))).ToArray();

		// Ships is an empty root here; the prototypes and line-up prefabs are not in the list.
		Activate(overlord, ships, ship, defs, lineup, centre);
	}

	/// <summary>A rig with a camera looking along +z at an object carrying the components.</summary>
	static GameObject Rig(string name, params Type[] components)
	{
		GameObject camera = Make("MainCamera", null, new Vector3(0, 0, -20), typeof(Camera));
		camera.tag = "MainCamera";
		GameObject go = Make(name, null, components);
		// Both objects are activated here, so callers set fields on the returned object only after
		// Activate.
		Activate(camera, go);
		return go;
	}

	/// <summary>
	/// Yaw 90 turns the laser's forward from +z to +x, across the camera's view.
	/// </summary>
	static void LaserLab() { Rig("Laser", typeof(Laser), typeof(Beam), typeof(MeshFilter), typeof(MeshRenderer)).transform.rotation = Quaternion.Euler(0, 90, 0); }

	static void OrthRotationLab()
	{
		GameObject camera = Make("MainCamera", null, new Vector3(0, 0, -20), typeof(Camera));
		camera.tag = "MainCamera";
		GameObject test = Make("Rotated", null, new Vector3(1, 2, 3), typeof(orthrotationtest));
		test.transform.rotation = Quaternion.Euler(0, 90, 0);
		// Yaw 90 maps local +x to world -z and local +z to world +x, so A ends at (1, 2, 2), B at
		// (1, 3, 3) and C at (2, 2, 3).
		Make("A", test, new Vector3(1, 0, 0));
		Make("B", test, new Vector3(0, 1, 0));
		Make("C", test, new Vector3(0, 0, 1));
		Activate(camera, test);
	}

	static void ShieldLab() { Rig("Shield", typeof(ShieldTest), typeof(SphereCollider), typeof(MeshRenderer)).GetComponent<SphereCollider>().radius = 3; }

	static void CursorLevelLab() { Rig("CursorLevel", typeof(CursorLevel), typeof(MeshRenderer)); }
}
