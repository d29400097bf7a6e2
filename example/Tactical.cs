// The tactical scene: a camera rig over height grids, two ships of two categories, the HUD and its
// menus, and the prefabs their fields name.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Prefabs come first, since the ship builders, HUD and drone take them as arguments or fields.
	/// </summary>
	static void Tactical()
	{
		// Prefabs.
		Transform pathRenderer = Prefab(Make("PathRenderer", null, typeof(PathMesher), typeof(MeshFilter), typeof(MeshRenderer)));
		GameObject marker = Make("SelectionMarker", null, typeof(SelectionMarker), typeof(LineRenderer));
		Make("Pin", marker, new Vector3(0, -1, 0), typeof(MeshRenderer));
		// This selection marker prefab, with its Pin child one unit below, goes to every ship
		// built below; the drone gets a marker prefab of its own.
		Transform selectionPrefab = Prefab(marker);
		GameObject potential = Make("FirePotential", null, typeof(FirePotential), typeof(MeshRenderer));
		Get<FirePotential>(potential).textures = Texs("potential-add", "potential-remove");
		Transform firePotentialPrefab = Prefab(potential);
		GameObject box = Make("DeliveryBox", null, typeof(DeliveryBox), typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody));
		// A trigger collider on a kinematic body: code moves the box rather than physics, and it
		// reports overlaps instead of colliding.
		Get<BoxCollider>(box).isTrigger = true;
		Get<Rigidbody>(box).isKinematic = true;
		Get<DeliveryBox>(box).color1 = Color.green;
		Get<DeliveryBox>(box).color2 = Color.red;
		Transform deliveryBoxPrefab = Prefab(box);
		Transform reticulePrefab = Prefab(Make("Reticule", null, typeof(Reticule), typeof(LineRenderer)));
		Transform explosion = Prefab(Make("Explosion", null, typeof(Nuke), typeof(Light)));
		GameObject flak = Make("Flak", null, typeof(Flak));
		// The flak prefab, with its Burst particles, becomes the flak missile's explosion and
		// destruct effect below.
		Make("Burst", flak, typeof(ParticleSystem));
		GameObject burn = Make("BurnEffect", null, typeof(ParticleHierachy), typeof(ParticleSystem));
		Make("Sparks", burn, typeof(ParticleSystem));
		GameObject order = Make("Order", null, typeof(Order), typeof(FireOrderMarker), typeof(SphereCollider));
		// The order marker's sphere collider is a trigger; its Ring child carries the renderer.
		Get<SphereCollider>(order).isTrigger = true;
		Make("Ring", order, typeof(MeshRenderer));
		// One Weapons bundle serves both prefab ships and both scene ships; ewarSizes stays null
		// until it is set further down.
		Weapons weapons = new Weapons
		{
			missile = Missile("Missile", explosion, null),
			laserMissile = Missile("LaserMissile", explosion, typeof(LaserHead)),
			flakMissile = Missile("FlakMissile", Prefab(flak), typeof(FlakMissile)),
			burnEffect = Prefab(burn),
			order = Prefab(order),
			destruct = Destruct(),
		};

		// Both prefabs are Ship1 ships with Ship2 as opponent and tubeYaw 0, differing only in
		// name and icon texture; their order matches newShips.shipIcons.
		Transform[] shipPrefabs =
		{
			Prefab(Ship("Frigate", null, Vector3.zero, "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab, weapons, 0)),
			Prefab(Ship("Destroyer", null, Vector3.zero, "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab, weapons, 0)),
		};

		GameObject grids = Make("Grids", null, typeof(Grids));
		Get<Grids>(grids).colors = new[] { Color.blue, Color.green, new Color(1, 1, 0), new Color(1, 0.5f, 0), Color.red };
		for (int level = 0; level < 5; level++)
			Make("Grid" + level * 3, grids, new Vector3(0, level * 3, 0), typeof(Grid), typeof(MeshRenderer));
		GameObject cursor = Make("GridCursor", null, typeof(GridCursor), typeof(MeshRenderer));
		GameObject targets = Make("Targets", null, typeof(Targets));
		// An empty array rather than null, so Targets gets no models here.
		Get<Targets>(targets).models = new Transform[0];
		GameObject missiles = Make("Missiles", null, typeof(Missiles));

		// The new ships of the HUD's bar, built above, carry no EWAR field, which would hold their
		// delivery box.
		weapons.ewarSizes = new[] { 6f, 10f, 16f };
		GameObject ships = Make("Ships", null);
		// This tagged root is also the ship root handed to both the camera rig and the new-ship
		// HUD.
		ships.tag = "GroupRoot";
		Ship("ShipA", ships, new Vector3(0, 0, 0), "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab, weapons, 0);
		// ShipB swaps category and opponent with ShipA, and tubeYaw 180 turns its tubes and plasma
		// cannon to face the other way.
		Ship("ShipB", ships, new Vector3(20, 0, 10), "Ship2", "Ship1", pathRenderer, selectionPrefab, reticulePrefab, weapons, 180);

		GameObject rig = Make("CameraRig", null, typeof(VideoMainInterface));
		VideoMainInterface vmi = Get<VideoMainInterface>(rig);
		vmi.shipRoot = ships.transform;
		vmi.gridRoot = grids.transform;
		vmi.firePotentialPrefab = firePotentialPrefab;
		GameObject camera = Make("MainCamera", rig, new Vector3(0, 30, -30), typeof(Camera));
		camera.tag = "MainCamera";
		// From local (0, 30, -30), pitched down 45 degrees, the view line drops 30 over 30
		// forward, so with the rig at the origin it meets the ground plane at the origin.
		camera.transform.localRotation = Quaternion.Euler(45, 0, 0);

		GameObject gui = Make("GUI", null, typeof(MainArtifacts), typeof(OptionsMenu), typeof(OrderHud), typeof(LevelSelectHud),
			typeof(NewShipHud), typeof(MusicManager), typeof(AudioListener), typeof(AudioSource));
		GameObject action = Make("ActionMusic", gui, typeof(AudioSource));
		// The GUI object keeps its own AudioSource; the ActionMusic child's source is the one used
		// as the action channel.
		Get<MusicManager>(gui).actionChannel = Get<AudioSource>(action);
		Get<OptionsMenu>(gui).enabled = false;
		MainArtifacts artifacts = Get<MainArtifacts>(gui);
		// Each entry lists its roles, and Icon builds one texture per role; all entries share
		// position (0, 0) and the small spacer.
		artifacts.icons = new[]
		{
			Icon("Level", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.UpLevel, IconFunction.DownLevel),
			Icon("Tab ship", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.TabShip),
			Icon("Missile type", new Vector2(0, 0), Spacer.small, SyncState.MissileType,
				IconFunction.WarHeadMissiles, IconFunction.LaserHeadMissiles, IconFunction.FlakHeadMissiles),
			Icon("Pause", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.Pause, IconFunction.Play),
			Icon("EWAR size", new Vector2(0, 0), Spacer.small, SyncState.EWarSize,
				IconFunction.EwarSize1, IconFunction.EwarSize2, IconFunction.EwarSize3, IconFunction.EwarOff),
		};
		artifacts.labelRect = new Rect(10, 100, 200, 20);
		artifacts.optionsIcon = Tex("options");
		artifacts.optionsPosition = new Vector2(0, 0);
		artifacts.highlight = Tex("highlight");
		OrderHud orders = Get<OrderHud>(gui);
		orders.icons = Enum.GetValues(typeof(OrderRole)).Cast<OrderRole>()
			.Select(r => new OrderIcon { icon = Tex("icon-" + r), texture = Tex("order-" + r), role = r }).ToArray();
		orders.offset = new Vector2(-32, -32);
		orders.highlight = artifacts.highlight;
		LevelSelectHud levels = Get<LevelSelectHud>(gui);
		levels.levelTexture = Tex("levels", 32, 300);
		levels.arrowTexture = Tex("arrow", 32, 32);
		levels.shipIcon = Tex("ship-icon", 32, 32);
		NewShipHud newShips = Get<NewShipHud>(gui);
		newShips.pos = new Vector2(0, 100);
		newShips.spacer = 8;
		newShips.shipIcons = Texs("new-frigate", "new-destroyer");
		// Icons and prefabs pair up by index: Frigate first, then Destroyer.
		newShips.shipPrefabs = shipPrefabs;
		newShips.deliveryBoxPrefab = deliveryBoxPrefab;
		// The HUD gets the same Ships root that holds ShipA and ShipB.
		newShips.shipRoot = ships.transform;

		GameObject defence = Make("DefenceDrone", null, new Vector3(-15, 0, 10), typeof(DefenceDrone));
		Make("DragRing", defence, typeof(DragRing), typeof(CircleMesher), typeof(MeshFilter), typeof(MeshRenderer));
		for (int i = 0; i < 3; i++)
			Make("DroneBody", defence, Quaternion.Euler(0, i * 120, 0) * new Vector3(0, 0, 2), typeof(DroneBody), typeof(MeshRenderer));
		GameObject drone = Make("Drone", null, new Vector3(-10, 0, -5), typeof(Drone), typeof(Selector), typeof(SphereCollider), typeof(LineRenderer));
		Get<Drone>(drone).category = "Ship1";
		Get<Drone>(drone).speed = 3;
		// The destination marker starts at the drone's own position, because Make puts a child at
		// its parent's origin.
		Get<Drone>(drone).destination = Make("DroneDestination", drone, typeof(MeshRenderer)).transform;
		Get<Selector>(drone).selectionPrefab = Prefab(Make("DroneMarker", null, typeof(SelectionMarker), typeof(LineRenderer)));

		// The prefab roots built above are left out of this list.
		Activate(grids, cursor, targets, missiles, ships, rig, gui, defence, drone);
	}

	/// <summary>The layer that ray casts pass through by default.</summary>
	const int IgnoreRaycast = 2;

	static IconEntry Icon(string text, Vector2 position, Spacer spacer, SyncState sync, params IconFunction[] roles)
	{
		// Icon textures are named icon- plus the role and are 48 square, in the roles' order, so
		// icons[i] goes with roles[i].
		return new IconEntry
		{
			text = text, position = position, spacer = spacer, sync = sync, roles = roles,
			icons = roles.Select(r => Tex("icon-" + r, 48, 48)).ToArray(),
		};
	}

	/// <summary>The prefabs a ship's weapons launch.</summary>
	class Weapons
	{

		/// <summary>
		/// Each field holds a prefab transform built by Missile, Prefab or Destruct.
		/// </summary>
		public Transform missile, laserMissile, flakMissile, burnEffect, order, destruct;
		/// <summary>The EWAR disk's sizes; none gives a ship without a disk.</summary>
		public float[] ewarSizes;
	}

	/// <summary>A homing missile: it arms, seeks, explodes on contact and leaves its trail to fade. A
	/// laser head fires a beam in range; a flak missile wanders and bursts into the destruct effect.</summary>
	static Transform Missile(string name, Transform destruct, Type head)
	{
		bool flak = head == typeof(FlakMissile);
		// A flak head replaces the Missile script as the main component; any other head is added
		// alongside Missile further down.
		GameObject m = Make(name, null, typeof(Rigidbody), typeof(SphereCollider), flak ? head : typeof(Missile), typeof(Paints));
		Get<Rigidbody>(m).inertiaTensor = Vector3.one * 0.001f;
		Get<SphereCollider>(m).radius = 0.3f;
		GameObject thruster = Make("Thruster", m, typeof(Light));
		thruster.SetActive(false);
		Get<TrailRenderer>(Make("Trail", m, typeof(TrailRenderer))).time = 1;
		if (flak)
		{
			FlakMissile f = Get<FlakMissile>(m);
			f.thruster = thruster.transform;
			// For flak, the destruct argument is the flak burst and serves as both explosion and
			// destruct effect; flak returns early, with no detarget effect.
			f.explosionPrefab = f.destructEffect = destruct;
			f.lifeSpan = 8;
			return Prefab(m);
		}
		Missile script = Get<Missile>(m);
		script.inaccuracy = 2;
		script.thruster = thruster.transform;
		script.explosionPrefab = script.destructEffect = destruct;
		GameObject detarget = Make("DetargetEffect", m, typeof(DetargetEffectScript), typeof(MeshRenderer));
		// The detarget effect is an inactive child, handed to the script by its transform.
		detarget.SetActive(false);
		script.detargetEffect = detarget.transform;
		if (head != null)
		{
			m.AddComponent(head);
			m.AddComponent<LineRenderer>().enabled = false;
			// In the calls shown, the only head that reaches here is LaserHead. 1 << 2 is 4, and
			// ~4 sets every bit but bit 2, so the mask skips only the IgnoreRaycast layer.
			Get<LaserHead>(m).layerMask = ~(1 << IgnoreRaycast);
		}
		return Prefab(m);
	}

	/// <summary>A ship of the category, with its autopilot, targeting, orders, damage, and a hatch over a
	/// missile tube turned by tubeYaw.</summary>
	static GameObject Ship(string name, GameObject parent, Vector3 position, string category, string opponent,
		Transform pathRenderer, Transform selectionPrefab, Transform reticulePrefab, Weapons weapons, float tubeYaw)
	{
		GameObject ship = Make(name, parent, position, typeof(Rigidbody), typeof(BoxCollider), typeof(GuiInfo), typeof(DemoShip),
			typeof(Selector), typeof(AutoSteer), typeof(PathGui), typeof(TargetList), typeof(OrderInterpreter), typeof(MeshRenderer),
			typeof(VidDamage));
		Get<BoxCollider>(ship).size = new Vector3(2, 1, 4);
		Get<GuiInfo>(ship).radius = 3;
		Get<GuiInfo>(ship).iconTexture = Tex("icon-" + name, 32, 32);
		Get<DemoShip>(ship).category = category;
		Get<Selector>(ship).selectionPrefab = selectionPrefab;
		Get<AutoSteer>(ship).pathRenderer = pathRenderer;
		// The steering target starts at the ship's own spawn position.
		Get<AutoSteer>(ship).target = position;
		Get<AutoSteer>(ship).acceleration = 20;
		Get<AutoSteer>(ship).turningSpeed = 2;
		Get<PathGui>(ship).opponent = opponent;
		Get<TargetList>(ship).opponent = opponent;
		Get<TargetList>(ship).reticulePrefab = reticulePrefab;
		// Same mask as the laser head: every layer but IgnoreRaycast, which the EWAR field below
		// is put on.
		Get<TargetList>(ship).layerMask = ~(1 << IgnoreRaycast);
		Get<VidDamage>(ship).meshNodes = new[] { ship.transform };
		Get<VidDamage>(ship).maxDamage = 3;
		Get<VidDamage>(ship).destructPrefab = weapons.destruct;
		Get<VidDamage>(ship).textures = Texs("lightmap-0", "lightmap-1", "lightmap-2", "lightmap-3");
		Get<MeshRenderer>(ship).material.SetTexture("_LightMap", Tex("lightmap-clean"));
		// The hatch is a bare Hatch with no tube inside; the tubes are children of the ship
		// itself.
		Make("Hatch", ship, new Vector3(0, 0.5f, 0), typeof(Hatch));
		// The tubes fire along their right axis, so they stand side by side across it.
		foreach (float z in new[] { -0.5f, 0.5f })
		{
			GameObject tube = Make("Tube", ship, new Vector3(0, 0.3f, z), typeof(MissileTube));
			tube.transform.localRotation = Quaternion.Euler(0, tubeYaw, 0);
			Get<MissileTube>(tube).missileType = weapons.missile;
			Get<MissileTube>(tube).laserMissilePrefab = weapons.laserMissile;
			Get<MissileTube>(tube).flakMissilePrefab = weapons.flakMissile;
		}
		GameObject cannon = Make("PlasmaCannon", ship, new Vector3(0, 0.6f, 0), typeof(PlasmaCannon), typeof(LineRenderer));
		cannon.transform.localRotation = Quaternion.Euler(0, tubeYaw, 0);
		Get<LineRenderer>(cannon).enabled = false;
		Get<PlasmaCannon>(cannon).burnEffectPrefab = weapons.burnEffect;
		Get<PlasmaCannon>(cannon).color = Color.blue;
		// The disk is built only when sizes are set; its trigger field sits on layer 2, outside
		// the TargetList mask above.
		if (weapons.ewarSizes != null)
		{
			GameObject disk = Make("EwarDisk", ship, typeof(EwarDisk), typeof(MeshRenderer));
			Get<EwarDisk>(disk).sizes = weapons.ewarSizes;
			GameObject field = Make("Field", disk, typeof(SphereCollider), typeof(MissileEWarDetarget));
			Get<SphereCollider>(field).isTrigger = true;
			field.layer = IgnoreRaycast;
		}
		Get<PathGui>(ship).orderPrefab = weapons.order;
		// SubTargets holds one child, named Hull, at the ship's origin.
		Make("Hull", Make("SubTargets", ship, typeof(DemoSubTargets)));
		return ship;
	}
}
