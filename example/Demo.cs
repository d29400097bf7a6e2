// The demo scene: two ships of categories Ship1 and Ship2 under a DemoShipToggle, with their point
// defence, shields and damage, an orbit camera with the demo buttons, an asteroid field and
// scenery; and the splash scene that hands over to it.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Demo()
	{
		Transform explosion = Prefab(Make("Explosion", null, typeof(Nuke), typeof(Light)));
		Transform missile = Missile("Missile", explosion, null);
		Transform destruct = Destruct();
		GameObject asteroid = Make("Asteroid", null);
		Make("Rock", asteroid, typeof(SphereCollider), typeof(MeshRenderer));

		GameObject targets = Make("Targets", null, typeof(Targets));
		Get<Targets>(targets).models = new[] { Prefab(asteroid) };
		GameObject missiles = Make("Missiles", null, typeof(Missiles));

		GameObject camera = Make("MainCamera", null, new Vector3(-15, 10, -20), typeof(Camera), typeof(DemoCamera), typeof(AudioListener));
		camera.tag = "MainCamera";
		GameObject fleet = Make("Fleet", null, typeof(DemoShipToggle));
		Get<DemoShipToggle>(fleet).cameraNode = camera.transform;
		// Both ships face +z with their tubes on the right: Ship1 has Ship2 in its arcs, Ship2 has no
		// opponent in its arcs; their point defences face each other.
		GameObject ship1 = DemoShip("Ship1", fleet, new Vector3(-15, 0, 0), 90, missile, destruct);
		DemoShip("Ship2", fleet, new Vector3(15, 0, 0), -90, missile, destruct);
		DemoCamera orbit = Get<DemoCamera>(camera);
		orbit.target = ship1.transform;
		orbit.distance = 20;
		orbit.distanceMax = 40;

		GameObject gui = Make("DemoGui", camera, typeof(DemoGui), typeof(SplashOutDemo), typeof(GUITexture));
		DemoGui buttons = Get<DemoGui>(gui);
		buttons.texture = Tex("demo-frame", 1024, 768);
		buttons.sndOnTex = Tex("sound-on", 49, 49);
		buttons.sndOffTex = Tex("sound-off", 49, 49);
		buttons.buttons = new[]
		{
			eDemoGuiFunction.SwitchShips, eDemoGuiFunction.FireMissilesShip, eDemoGuiFunction.FireMissilesShipAsteroid,
			eDemoGuiFunction.FireMissilesAsteroid, eDemoGuiFunction.FollowMissiles,
		}.Select(f => new GuiPair { function = f, texture = Tex("button-" + f, 49, 49) }).ToArray();
		Make("Background", camera, new Vector3(0, 0, 100), typeof(Background), typeof(MeshRenderer));

		GameObject music = Make("DemoMusic", null, typeof(DemoMusic), typeof(AudioSource));
		Get<DemoMusic>(music).music = Get<AudioSource>(music);
		GameObject planet = Make("Planet", null, new Vector3(0, -60, 150), typeof(Planet), typeof(MeshRenderer));
		Get<Planet>(planet).speed = 5;
		GameObject sun = Make("Sun", null, new Vector3(200, 80, 300), typeof(Sun), typeof(Light));
		GameObject billboard = Make("Billboard", null, new Vector3(-40, 20, 80), typeof(Billboard), typeof(MeshRenderer));

		Activate(targets, missiles, camera, fleet, music, planet, sun, billboard);
	}

	/// <summary>A demo ship facing +z: hatches with tubes that point right once open, sub-targets, four
	/// shields, and a turret and a counter-missile tube turned to defenceYaw, a laser mount and a thruster flare.</summary>
	static GameObject DemoShip(string name, GameObject parent, Vector3 position, float defenceYaw, Transform missile, Transform destruct)
	{
		GameObject ship = Make(name, parent, position, typeof(Rigidbody), typeof(BoxCollider), typeof(DemoShip), typeof(VidDamage), typeof(MeshRenderer));
		Get<BoxCollider>(ship).size = new Vector3(3, 1, 6);
		Get<DemoShip>(ship).category = name;
		Material hull = Get<MeshRenderer>(ship).material;
		hull.SetTexture("_LightMap", Tex("lightmap-clean"));
		hull.SetTexture("_GlowMap", Tex("glowmap"));
		hull.SetFloat("_GlowPower", 9);
		VidDamage damage = Get<VidDamage>(ship);
		damage.destructPrefab = destruct;
		damage.meshNodes = new[] { ship.transform };
		damage.textures = Texs("lightmap-0", "lightmap-1", "lightmap-2", "lightmap-3");
		damage.maxDamage = 4;

		foreach (float z in new[] { -1.5f, 1.5f })
		{
			GameObject hatch = Make("Hatch", ship, new Vector3(0, 0.5f, z), typeof(Hatch));
			hatch.tag = "Hatch";
			// The hatch rolls -90 degrees as it opens; the tube inside then points across to the enemy.
			Make("Tube", hatch, typeof(MissileTube)).transform.localRotation = Quaternion.Euler(0, 0, 90);
			Get<MissileTube>(hatch.transform.GetChild(0).gameObject).missileType = missile;
		}
		GameObject parts = Make("SubTargets", ship, typeof(DemoSubTargets));
		Make("Bridge", parts, new Vector3(0, 0.5f, 2));
		Make("Engine", parts, new Vector3(0, 0, -2));
		GameObject shields = Make("Shields", ship, typeof(ShieldArray));
		foreach (Vector3 p in new[] { new Vector3(2.5f, 0, 3), new Vector3(2.5f, 0, -3), new Vector3(-2.5f, 0, 3), new Vector3(-2.5f, 0, -3) })
		{
			GameObject shield = Make("Shield", shields, p, typeof(Shield), typeof(SphereCollider), typeof(MeshRenderer));
			Get<SphereCollider>(shield).radius = 0.8f;
		}
		Quaternion toEnemy = Quaternion.Euler(0, defenceYaw, 0);
		GameObject mount = Make("TurretMount", ship, new Vector3(0, 0.6f, 0));
		mount.transform.localRotation = toEnemy;
		GameObject turret = Make("Turret", mount, typeof(Turret));
		turret.tag = "TurretBase";
		GameObject gun = Make("Gun", Make("Pivot", turret), typeof(TurretGun));
		Make("Emitter", gun, typeof(GunEmitter), typeof(ParticleSystem), typeof(ParticleEmitter), typeof(Gun));
		Make("LaserMount", ship, new Vector3(0, 1, 0), typeof(LaserMount), typeof(LineRenderer)).GetComponent<LineRenderer>().enabled = false;
		GameObject counter = Make("CounterTube", ship, new Vector3(0, 0.5f, 1), typeof(CounterMissileLaunchTube));
		counter.transform.localRotation = toEnemy;
		Get<CounterMissileLaunchTube>(counter).category = name;
		Get<CounterMissileLaunchTube>(counter).counterMissilePrototype = missile;
		Make("Thruster", ship, new Vector3(0, 0, -3), typeof(Thruster), typeof(LensFlare));
		return ship;
	}

	static void Splash()
	{
		GameObject camera = Make("SplashCamera", null, typeof(Camera), typeof(FillScreen));
		camera.tag = "MainCamera";
		Get<FillScreen>(camera).texture = Tex("splash-background", 1024, 768);
		Make("DemoSplash", camera, typeof(DemoSplash), typeof(GUITexture));
		Activate(camera);
	}
}
