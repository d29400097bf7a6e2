// The network scene: the server and client GUI, click control of ships through the cursor's modes,
// ships that follow waypoints four ways, and a ship whose missile array fires salvos.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void Network()
	{
		Transform pathRenderer = Prefab(Make("PathRenderer", null, typeof(PathMesher), typeof(MeshFilter), typeof(MeshRenderer)));
		GameObject marker = Make("ControlMarker", null, typeof(ControlMarker), typeof(SphereCollider));
		// One marker prefab, tagged ControlMarker, is shared by the Follower, RBFollower and
		// Spline ships through their markerType fields.
		marker.tag = "ControlMarker";
		Transform markerType = Prefab(marker);
		Transform explosion = Prefab(Make("Explosion", null, typeof(Nuke), typeof(Light)));
		// The missile uses the explosion prefab as its destruct effect and has no extra head; both
		// of the launcher's tubes fire it.
		Transform missile = Missile("Missile", explosion, null);

		GameObject overlord = Make("Overlord", null, typeof(Overlord));
		GameObject ships = Make("Ships", null);
		GameObject net = Make("Networking", null, typeof(Server), typeof(Client));
		// Built with no parent, the server's ship prefab is a root of its own, laid out like the
		// Steerer ship but outside Ships.
		Get<Server>(net).shipPrefab = Prefab(NetShip("NetShip", null, Vector3.zero, typeof(SteerShip), typeof(LineRenderer)));
		GameObject camera = Make("MainCamera", null, new Vector3(0, 40, -30), typeof(Camera), typeof(CameraController));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(50, 0, 0);
		Make("Cursor", camera, typeof(Cursor), typeof(MeshRenderer));
		GameObject targets = Make("Targets", null, typeof(Targets));
		Get<Targets>(targets).models = new Transform[0];
		GameObject missiles = Make("Missiles", null, typeof(Missiles));
		GameObject salvos = Make("SalvoManager", null, typeof(SalvoManager));

		Get<PathFollower>(NetShip("Follower", ships, new Vector3(-20, 0, 0), typeof(PathFollower))).markerType = markerType;
		GameObject rb = NetShip("RBFollower", ships, new Vector3(-10, 0, 0), typeof(RBPathFollower), typeof(Rigidbody), typeof(ConfigurableJoint));
		Get<RBPathFollower>(rb).markerType = markerType;
		// The joint turns the body by a slerp drive, with spring, damper and force limit all 1,
		// and drives the z axis by velocity with a force limit of 2.
		Get<ConfigurableJoint>(rb).rotationDriveMode = RotationDriveMode.Slerp;
		Get<ConfigurableJoint>(rb).slerpDrive = new JointDrive { mode = JointDriveMode.Position, positionSpring = 1, positionDamper = 1, maximumForce = 1 };
		Get<ConfigurableJoint>(rb).zDrive = new JointDrive { mode = JointDriveMode.Velocity, maximumForce = 2 };
		NetShip("Steerer", ships, new Vector3(0, 0, -10), typeof(SteerShip), typeof(LineRenderer));
		GameObject spline = NetShip("Spline", ships, new Vector3(0, 0, 0), typeof(HermiteSpline));
		Get<HermiteSpline>(spline).markerType = markerType;
		Get<HermiteSpline>(spline).pathRenderer = pathRenderer;
		GameObject launcher = NetShip("Launcher", ships, new Vector3(20, 0, 0), typeof(MissileArray));
		// With the launcher at (20, 0, 0) and unrotated, the tubes sit side by side at world
		// (18.5, 0.3, 2.5) and (21.5, 0.3, 2.5).
		foreach (float x in new[] { -1.5f, 1.5f })
			Get<MissileTube>(Make("Tube", launcher, new Vector3(x, 0.3f, 2.5f), typeof(MissileTube))).missileType = missile;

		// The prefab roots made above are left out of this list; only the scene's own roots are
		// passed.
		Activate(overlord, ships, net, camera, targets, missiles, salvos);
	}

	/// <summary>A ship with the components and a child collider tagged Ships, which the cursor's modes pick.</summary>
	static GameObject NetShip(string name, GameObject parent, Vector3 position, params Type[] components)
	{
		GameObject ship = Make(name, parent, position, components);
		Make("Hull", ship, typeof(BoxCollider)).tag = "Ships";
		// Find locates the Hull child by name, and the box size goes on that child's collider,
		// since no call in this file gives the ship root a BoxCollider.
		Get<BoxCollider>(ship.transform.Find("Hull").gameObject).size = new Vector3(2, 1, 4);
		return ship;
	}
}
