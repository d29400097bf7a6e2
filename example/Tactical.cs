// The tactical scene: a camera rig over height grids, two ships of two categories, the HUD and its
// menus, and the prefabs their fields name.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Tactical()
	{
		// Prefabs.
		Transform pathRenderer = Prefab(Make("PathRenderer", null, typeof(PathMesher), typeof(MeshFilter), typeof(MeshRenderer)));
		GameObject marker = Make("SelectionMarker", null, typeof(SelectionMarker), typeof(LineRenderer));
		Make("Pin", marker, new Vector3(0, -1, 0), typeof(MeshRenderer));
		Transform selectionPrefab = Prefab(marker);
		GameObject potential = Make("FirePotential", null, typeof(FirePotential), typeof(MeshRenderer));
		Get<FirePotential>(potential).textures = Texs("potential-add", "potential-remove");
		Transform firePotentialPrefab = Prefab(potential);
		GameObject box = Make("DeliveryBox", null, typeof(DeliveryBox), typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody));
		Get<BoxCollider>(box).isTrigger = true;
		Get<Rigidbody>(box).isKinematic = true;
		Get<DeliveryBox>(box).color1 = Color.green;
		Get<DeliveryBox>(box).color2 = Color.red;
		Transform deliveryBoxPrefab = Prefab(box);
		Transform reticulePrefab = Prefab(Make("Reticule", null, typeof(Reticule), typeof(LineRenderer)));
		Transform[] shipPrefabs =
		{
			Prefab(Ship("Frigate", null, Vector3.zero, "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab)),
			Prefab(Ship("Destroyer", null, Vector3.zero, "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab)),
		};

		GameObject grids = Make("Grids", null, typeof(Grids));
		Get<Grids>(grids).colors = new[] { Color.blue, Color.green, new Color(1, 1, 0), new Color(1, 0.5f, 0), Color.red };
		for (int level = 0; level < 5; level++)
			Make("Grid" + level * 3, grids, new Vector3(0, level * 3, 0), typeof(Grid), typeof(MeshRenderer));
		GameObject cursor = Make("GridCursor", null, typeof(GridCursor), typeof(MeshRenderer));
		GameObject targets = Make("Targets", null, typeof(Targets));
		Get<Targets>(targets).models = new Transform[0];
		GameObject missiles = Make("Missiles", null, typeof(Missiles));

		GameObject ships = Make("Ships", null);
		ships.tag = "GroupRoot";
		Ship("ShipA", ships, new Vector3(0, 0, 0), "Ship1", "Ship2", pathRenderer, selectionPrefab, reticulePrefab);
		Ship("ShipB", ships, new Vector3(20, 0, 10), "Ship2", "Ship1", pathRenderer, selectionPrefab, reticulePrefab);

		GameObject rig = Make("CameraRig", null, typeof(VideoMainInterface));
		VideoMainInterface vmi = Get<VideoMainInterface>(rig);
		vmi.shipRoot = ships.transform;
		vmi.gridRoot = grids.transform;
		vmi.firePotentialPrefab = firePotentialPrefab;
		GameObject camera = Make("MainCamera", rig, new Vector3(0, 30, -30), typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.localRotation = Quaternion.Euler(45, 0, 0);

		GameObject gui = Make("GUI", null, typeof(MainArtifacts), typeof(OptionsMenu), typeof(OrderHud), typeof(LevelSelectHud),
			typeof(NewShipHud), typeof(MusicManager), typeof(AudioListener), typeof(AudioSource));
		GameObject action = Make("ActionMusic", gui, typeof(AudioSource));
		Get<MusicManager>(gui).actionChannel = Get<AudioSource>(action);
		Get<OptionsMenu>(gui).enabled = false;
		MainArtifacts artifacts = Get<MainArtifacts>(gui);
		artifacts.icons = new[]
		{
			Icon("Level", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.UpLevel, IconFunction.DownLevel),
			Icon("Tab ship", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.TabShip),
			Icon("Missile type", new Vector2(0, 0), Spacer.small, SyncState.MissileType,
				IconFunction.WarHeadMissiles, IconFunction.LaserHeadMissiles, IconFunction.FlakHeadMissiles),
			Icon("Pause", new Vector2(0, 0), Spacer.small, SyncState.NoSyncRequired, IconFunction.Pause, IconFunction.Play),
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
		newShips.shipPrefabs = shipPrefabs;
		newShips.deliveryBoxPrefab = deliveryBoxPrefab;
		newShips.shipRoot = ships.transform;

		Activate(grids, cursor, targets, missiles, ships, rig, gui);
	}

	static IconEntry Icon(string text, Vector2 position, Spacer spacer, SyncState sync, params IconFunction[] roles)
	{
		return new IconEntry
		{
			text = text, position = position, spacer = spacer, sync = sync, roles = roles,
			icons = roles.Select(r => Tex("icon-" + r, 48, 48)).ToArray(),
		};
	}

	/// <summary>A ship of the category, with its autopilot, targeting, orders and a hatch.</summary>
	static GameObject Ship(string name, GameObject parent, Vector3 position, string category, string opponent,
		Transform pathRenderer, Transform selectionPrefab, Transform reticulePrefab)
	{
		GameObject ship = Make(name, parent, position, typeof(Rigidbody), typeof(BoxCollider), typeof(GuiInfo), typeof(DemoShip),
			typeof(Selector), typeof(AutoSteer), typeof(PathGui), typeof(TargetList), typeof(OrderInterpreter), typeof(MeshRenderer));
		Get<BoxCollider>(ship).size = new Vector3(2, 1, 4);
		Get<GuiInfo>(ship).radius = 3;
		Get<GuiInfo>(ship).iconTexture = Tex("icon-" + name, 32, 32);
		Get<DemoShip>(ship).category = category;
		Get<Selector>(ship).selectionPrefab = selectionPrefab;
		Get<AutoSteer>(ship).pathRenderer = pathRenderer;
		Get<AutoSteer>(ship).target = position;
		Get<AutoSteer>(ship).acceleration = 20;
		Get<AutoSteer>(ship).turningSpeed = 2;
		Get<PathGui>(ship).opponent = opponent;
		Get<TargetList>(ship).opponent = opponent;
		Get<TargetList>(ship).reticulePrefab = reticulePrefab;
		Get<TargetList>(ship).layerMask = -1;
		Make("Hatch", ship, new Vector3(0, 0.5f, 0), typeof(Hatch));
		return ship;
	}
}
