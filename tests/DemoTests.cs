using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoTests
{
	/// <summary>Pressing t switches ships, the fire button with Ship2 active launches nothing, m fires Ship1's
	/// tubes, f follows a missile, a fires every ship, the sound button mutes and unmutes, r reloads.</summary>
	[Fact]
	public void DemoControlsSwitchFireFollowMuteAndReload()
	{
		Host host = Play.Scene("demo", "demo.txt").Play(120);
		DemoCamera camera = Play.Find("MainCamera").GetComponent<DemoCamera>();
		Assert.Equal(Play.Find("Ship2").transform, camera.GetTarget());
		host.Play(210);
		Assert.Empty(Targets.Instance().GetTargets("Missile"));
		Play.NoExceptions();
		host.Play(150);
		Assert.Equal(2, Targets.Instance().GetTargets("Missile").Count);
		host.Play(90);
		Assert.NotNull(camera.GetTarget().GetComponent<Missile>());
		host.Play(85);
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("texture \"sound-on\"", Engine.Screen());
		host.Play(10);
		Assert.Equal(1, AudioListener.volume);
		Assert.All(Targets.Instance().GetTargets("Missile"), t => Assert.Equal("Ship1", ((Transform)t).GetComponent<Missile>().stamp));
		Assert.Equal(4, Targets.Instance().GetTargets("Missile").Count);
		GameObject fleet = Play.Find("Fleet");
		host.Play(115);
		File.Delete("DemoScreenshot0.png");
		Assert.False(fleet);
		Assert.NotNull(Play.Find("Fleet"));
		Assert.Empty(Targets.Instance().GetTargets("Missile"));
	}

	/// <summary>The camera eases to the new target, a drag orbits it, the wheel zooms it out and o
	/// captures a screenshot under the file name DemoCamera numbers.</summary>
	[Fact]
	public void OrbitCameraEasesOrbitsZoomsAndCapturesTheScreen()
	{
		Host host = Play.Scene("demo", "demo.txt").Play(90);
		Transform camera = Play.Find("MainCamera").transform;
		Assert.InRange(camera.position.x, -14f, 14f);
		host.Play(200);
		Assert.Equal(15, camera.position.x, 0);
		host.Play(460);
		Assert.True(camera.eulerAngles.y > 5);
		Assert.True(Vector3.Distance(camera.position, Play.Find("Ship1").transform.position) > 30);
		host.Play(10);
		Assert.Contains("[760] Application.CaptureScreenshot DemoScreenshot0.png", Engine.log);
		File.Delete("DemoScreenshot0.png");
	}

	/// <summary>Pressing f right after a launch follows a missile whose collider is not yet armed, so the
	/// camera's sphere cast misses it; the camera keeps its offset and eases to the missile.</summary>
	[Fact]
	public void CameraFollowsAnUnarmedMissile()
	{
		Play.Scene("demo").Input("300 key m\n330 key f\n").Play(340);
		Assert.NotNull(Play.Find("MainCamera").GetComponent<DemoCamera>().GetTarget().GetComponent<Missile>());
		Play.NoExceptions();
	}

	/// <summary>Any key in the splash loads the demo; the splash texture fades out, hands over to
	/// the demo buttons, and the music plays.</summary>
	[Fact]
	public void SplashLoadsTheDemoAndFadesOut()
	{
		Host host = Play.Scene("splash", "splash.txt").Play(29);
		Assert.Equal("splash", Engine.loadedScene);
		host.Play(31);
		Assert.Equal("Demo", Engine.loadedScene);
		GameObject gui = Play.Find("DemoGui");
		Assert.False(gui.GetComponent<DemoGui>().enabled);
		Assert.InRange(gui.GetComponent<GUITexture>().color.a, 0.5f, 0.99f);
		Assert.Contains("playing", Play.Line("/DemoMusic"));
		host.Play(240);
		Assert.True(gui.GetComponent<DemoGui>().enabled);
		Assert.False(gui.GetComponent<GUITexture>().enabled);
		Assert.Contains("texture \"button-SwitchShips\"", Engine.Screen());
	}

	/// <summary>Fifty asteroids of sizes 1 to 2 are spawned around the origin and listed under
	/// Asteroid.</summary>
	[Fact]
	public void AsteroidFieldIsSpawnedAndRegistered()
	{
		Play.Scene("demo").Play(2);
		Assert.Equal(50, Targets.Instance().GetTargets("Asteroid").Count);
		Assert.All(Targets.Instance().GetTargets("Asteroid"), o =>
		{
			Transform rock = (Transform)o;
			Assert.Equal(Play.Find("Targets").transform, rock.parent);
			Assert.NotNull(rock.GetComponent<DemoTarget>());
			Assert.InRange(rock.position.magnitude, 29f, 61f);
			Assert.InRange(rock.lossyScale.x, 1f, 2f);
		});
		Assert.Contains(Targets.Instance().GetTargets("Asteroid").Cast<Transform>(), r => r.lossyScale.x > 1.5f);
		Assert.Null(Play.Find("Asteroid(Clone)"));
	}

	/// <summary>Ship2's turret tracks Ship1's missiles and its guns fire, its laser mount
	/// lazes one, and its counter-missile tube fires at an incoming missile.</summary>
	[Fact]
	public void PointDefenceTracksLazesAndCounters()
	{
		Host host = Play.Scene("demo", "battle.txt").Play(330);
		Assert.Contains("[320] Countermissile fired", Engine.log);
		Missile counter = Play.Find("/Missile(Clone)").GetComponent<Missile>();
		Assert.Equal("Ship1", counter.demoTarget.GetComponent<Missile>().stamp);
		host.Play(120);
		Transform turret = Play.Find("Ship2").transform.Find("TurretMount/Turret");
		Assert.NotNull(turret.GetComponent<Turret>().GetTarget());
		Assert.True(turret.Find("Pivot/Gun/Emitter").GetComponent<ParticleSystem>().enableEmission);
		Assert.DoesNotContain("emission off", Play.Line("/Fleet/Ship2/TurretMount/Turret/Pivot/Gun/Emitter"));
		host.Play(90);
		Assert.True(Play.Find("Ship2").transform.Find("LaserMount").GetComponent<LineRenderer>().enabled);
		Assert.Contains("emission off", Play.Line("/Fleet/Ship1/TurretMount/Turret/Pivot/Gun/Emitter"));
	}

	/// <summary>Hits darken Ship2's lightmap step by step; at its maximum damage its wreck replaces
	/// it, the wreck's parts fly apart with the wreck's lightmap, and its sub-targets are gone.</summary>
	[Fact]
	public void DamageGrowsUntilTheWreckReplacesTheShip()
	{
		Host host = Play.Scene("demo", "battle.txt").Play(1000);
		Assert.Contains("lightmap-0", Play.Line("/Fleet/Ship2"));
		host.Play(300);
		Assert.Contains("lightmap-3", Play.Line("/Fleet/Ship2"));
		host.Play(150);
		Assert.Null(Play.Find("Ship2"));
		Assert.Empty(Targets.Instance().GetTargets("Ship2"));
		Component[] parts = Play.Find("Destruct(Clone)").GetComponentsInChildren(typeof(Rigidbody));
		Assert.True(parts.Length >= 2);
		Assert.All(parts.Take(2), p => Assert.True(((Rigidbody)p).velocity.magnitude > 1));
		Assert.Contains("_LightMap=wreck-lightmap", Play.Line("/Destruct(Clone)/Wreck/Part"));
	}

	/// <summary>Pressing s switches the shields off in pairs after a flicker and on again; a missile hit
	/// burns a shield at the impact point (DamageGrowsUntilTheWreckReplacesTheShip tests the damage it passes on).</summary>
	[Fact]
	public void ShieldsSwitchInPairsAndBurnWhenHit()
	{
		Host host = Play.Scene("demo", "shields.txt").Play(130);
		Component[] shields = Play.Find("Ship1").transform.Find("Shields").GetComponentsInChildren(typeof(Shield));
		Assert.False(shields[0].collider.enabled);
		Assert.False(shields[1].renderer.enabled);
		Assert.True(shields[2].collider.enabled);
		host.Play(100);
		Assert.False(shields[3].collider.enabled);
		host.Play(270);
		Assert.All(shields, s => Assert.True(s.collider.enabled && s.renderer.enabled));

		host = Play.Scene("demo", "battle.txt").Play(1000);
		Assert.Contains("_BurnPointX=12.4", Play.Line("/Fleet/Ship2/Shields/Shield (12.5, 0.0, -3.0)"));
	}

	/// <summary>The planet spins, the sun faces the camera, billboards copy its orientation, the
	/// background stays level and the thruster flares dim with distance.</summary>
	[Fact]
	public void SceneryFollowsTheCamera()
	{
		Host host = Play.Scene("demo").Play(60);
		Quaternion spin = Play.Find("Planet").transform.rotation;
		Transform camera = Play.Find("MainCamera").transform;
		host.Play(60);
		Assert.NotEqual(spin, Play.Find("Planet").transform.rotation);
		Transform sun = Play.Find("Sun").transform;
		Assert.True(Vector3.Angle(sun.forward, camera.position - sun.position) < 1);
		Assert.True(Quaternion.Angle(Play.Find("Billboard").transform.rotation, camera.rotation) < 1);
		Assert.Equal(Quaternion.identity, Play.Find("Background").transform.rotation);
		float distance = (Play.Find("Ship1").transform.Find("Thruster").position - camera.position).magnitude;
		Assert.Equal(0.4f / Mathf.Max(1, distance * distance * 0.01f), Play.Find("Ship1").transform.Find("Thruster").GetComponent<LensFlare>().brightness, 3);
	}
}
