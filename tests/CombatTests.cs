using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>An order held open gets its role from the HUD, a quick one keeps the default and a
	/// right-click removes it; the ship performs the first when it passes it.</summary>
	[Fact]
	public void FireOrdersArePlacedSetRemovedAndPerformed()
	{
		Host host = Play.Scene("tactical", "fireorder.txt").Play(80);
		Assert.Equal(2, Play.Count("/Order(Clone)"));
		Assert.Contains("order-MoveUp", Play.Line("/Order(Clone)/Ring"));
		host.Play(20);
		Assert.Equal(1, Play.Count("/Order(Clone)"));
		Assert.Equal(0, Play.Find("ShipA").GetComponent<AutoSteer>().target.y);
		host.Play(600);
		Assert.Equal(0, Play.Count("/Order(Clone)"));
		Assert.Equal(3, Play.Find("ShipA").GetComponent<AutoSteer>().target.y);
	}

	/// <summary>An order nearest the first point of a new route is snapped onto the line of the route's
	/// first segment and turned along it.</summary>
	[Fact]
	public void OrderNearTheNewRouteStartTurnsAlongIt()
	{
		Play.Scene("tactical").Input("10 clickon ShipA\n20 mouse 700 500\n25 hold LeftShift 5\n26 click 0\n70 mouse 636 462\n72 click 0\n90 mouse 300 250\n95 hold LeftShift 5\n96 click 0\n").Play(100);
		Vector3[] route = Play.Find("ShipA").GetComponent<PathGui>().positions.Cast<Vector3>().ToArray();
		Assert.Equal(1, Mathf.Abs(Vector3.Dot(Play.Find("Order(Clone)").transform.up, (route[1] - route[0]).normalized)), 2);
	}

	/// <summary>Right-clicks mark and unmark ShipB, c clears; a destroyed target drops out of the
	/// reticules and of the target lists.</summary>
	[Fact]
	public void TargetsAreMarkedClearedAndDropOutWhenDestroyed()
	{
		Host host = Play.Scene("tactical", "targeting.txt").Play(30);
		Assert.Equal(1, Play.Count("/Reticule(Clone)"));
		Assert.Single(Targets.Instance().GetTargets("Ship2"));
		host.Play(20);
		Assert.Equal(0, Play.Count("/Reticule(Clone)"));
		host.Play(30);
		Assert.Equal(0, Play.Count("/Reticule(Clone)"));
		// c also takes ShipB's subtargets out of ShipA's targets.
		Assert.Empty(Targets.Instance().GetTargets(Play.Find("ShipA").GetComponent<TargetList>().GetInstanceID().ToString()));
		host.Play(620);
		Assert.Equal(1, Play.Count("/Reticule(Clone)"));
		// The salvos are still on their way: no missile has met another near ShipA.
		Assert.Equal(0, Play.Count("/Explosion(Clone)"));
		host.Play(800);
		Assert.Null(Play.Find("ShipB"));
		Assert.Equal(0, Play.Count("/Reticule(Clone)"));
		Assert.Empty(Targets.Instance().GetTargets("Ship2"));
		Assert.Equal(2, Play.Count("/Destruct(Clone)/Wreck/Part"));
	}

	/// <summary>Pressing m with the hatch closed opens it; m again launches a missile from each tube, and
	/// they reach ShipB, explode and damage it.</summary>
	[Fact]
	public void SalvoOpensTheHatchThenHitsTheOpponent()
	{
		Host host = Play.Scene("tactical", "salvo.txt").Play(30);
		Assert.Equal(eHatchState.Moving, Play.Find("ShipA").GetComponent<DemoShip>().hatchState);
		host.Play(370);
		Assert.Equal(2, Play.Count("/Missiles/Missile(Clone)"));
		Assert.Contains("lightmap-clean", Play.Line("/Ships/ShipB"));
		host.Play(500);
		Assert.Contains("lightmap-1", Play.Line("/Ships/ShipB"));
		Assert.Equal(1, Play.Count("/Explosion(Clone)"));
	}

	/// <summary>m with no target in any tube's arc launches nothing and breaks nothing.</summary>
	[Fact]
	public void SalvoWithNoTargetInArcLaunchesNothing()
	{
		Host host = Play.Scene("tactical").Input("10 clickon ShipA\n20 clickon Drone 1\n30 key m\n300 key m\n").Play(400);
		Assert.Equal(eHatchState.Open, Play.Find("ShipA").GetComponent<DemoShip>().hatchState);
		Assert.Empty(Targets.Instance().GetTargets("Missile"));
		Play.NoExceptions();
	}

	/// <summary>A laser-head missile in range of ShipB fires its beam at it, damages it and
	/// self-destructs.</summary>
	[Fact]
	public void LaserHeadFiresItsBeamAndSelfDestructs()
	{
		Host host = Play.Scene("tactical", "laserhead.txt").Play(600);
		Assert.Equal(WeaponTypes.LaserHeadMissile, Play.Find("ShipA").GetComponent<TargetList>().missileType);
		Assert.Contains(Engine.Screen().Split('\n'), l => l.StartsWith("/Missiles/LaserMissile(Clone) ") && l.EndsWith("(20.0, 0.0, 10.0)"));
		Assert.Contains("lightmap-0", Play.Line("/Ships/ShipB"));
		host.Play(20);
		Assert.Equal(1, Play.Count("/Missiles/LaserMissile(Clone)"));
		Assert.Equal(1, Play.Count("/Explosion(Clone)"));
	}

	/// <summary>Flak chosen on the icon bar launches a flak missile from each tube; they wander about
	/// their points near the origin and burst at the end of their life.</summary>
	[Fact]
	public void FlakMissilesLaunchWanderAndBurst()
	{
		Host host = Play.Scene("tactical", "flak.txt").Play(400);
		Assert.Equal(WeaponTypes.FlakHeadMissile, Play.Find("ShipA").GetComponent<TargetList>().missileType);
		Assert.Equal(2, Play.Count("/FlakMissile(Clone)"));
		host.Play(400);
		// Launched east (+x) from ShipA at the origin, each re-aim turns the flak toward its point near the
		// origin, so both fly back west.
		string[] flak = Engine.Screen().Split('\n').Where(l => l.StartsWith("/FlakMissile(Clone) ")).ToArray();
		Assert.Equal(2, flak.Length);
		Assert.All(flak, l => Assert.StartsWith("-", l.Split(" v(")[1]));
		host.Play(100);
		Assert.Equal(0, Play.Count("/FlakMissile(Clone)"));
		Assert.Contains("lightmap-clean", Play.Line("/Ships/ShipB"));
	}

	/// <summary>Pressing n fires the plasma cannon at ShipB: the beam reaches it, the burn effect moves
	/// there and the damage shows; the cannon then cools down.</summary>
	[Fact]
	public void PlasmaCannonBurnsTheTargetInArc()
	{
		Host host = Play.Scene("tactical", "plasma.txt").Play(400);
		Assert.Contains("lightmap-0", Play.Line("/Ships/ShipB"));
		Assert.Contains("renderer off", Play.Line("/Ships/ShipA/PlasmaCannon"));
		Assert.Contains("line:(0.0, 0.6, 0.0) (19.0", Play.Line("/Ships/ShipA/PlasmaCannon"));
		Assert.StartsWith("/BurnEffect(Clone) (19.0", Engine.Screen().Split('\n').First(l => l.StartsWith("/BurnEffect(Clone) ")));
	}

	/// <summary>The EWAR icon resizes the selected ship's disk, switches it off and on again, e
	/// hides the disks, and a missile in the enemy field loses its lock; one that leaves it unburnt
	/// hides its detarget effect again.</summary>
	[Fact]
	public void EwarDisksResizeHideAndDetargetMissiles()
	{
		Host host = Play.Scene("tactical", "ewar.txt").Play(30);
		Transform diskA = Play.Find("ShipA").transform.Find("EwarDisk");
		Assert.Equal(10, diskA.localScale.x);
		Assert.Equal(6, Play.Find("ShipB").transform.Find("EwarDisk").localScale.x);
		host.Play(15);
		Assert.False(diskA.gameObject.active);
		host.Play(25);
		Assert.True(diskA.gameObject.active);
		Assert.Equal(6, diskA.localScale.x);
		Assert.False(diskA.renderer.enabled);
		host.Play(730);
		Assert.Contains(Engine.Screen().Split('\n'), l => l.StartsWith("/Missiles/Missile(Clone)/DetargetEffect "));
		host.Play(1000);
		Play.NoExceptions();
		Assert.Equal(1, Play.Count("/Missiles/Missile(Clone)/DetargetEffect"));
		Assert.Contains("_Color=RGBA(1.000, 0.000", Play.Line("/Missiles/Missile(Clone)/DetargetEffect"));
	}

	/// <summary>Dragging the ring widens it and the drone bodies follow; Shift+click sends the
	/// selected drone to the point.</summary>
	[Fact]
	public void DroneRingFollowsTheDragAndTheDroneMoves()
	{
		Host host = Play.Scene("tactical", "drones.txt").Play(40);
		GameObject ring = Play.Find("DragRing");
		Assert.Equal(5, ring.GetComponent<DragRing>().radius, 1);
		Assert.Contains("mesh:64 vertices", Play.Line("/DefenceDrone/DragRing"));
		host.Play(260);
		foreach (Component body in Play.Find("DefenceDrone").GetComponentsInChildren(typeof(DroneBody)))
			Assert.Equal(5, body.transform.localPosition.magnitude, 1);
		Assert.Equal(Play.Find("Drone").transform, Selector.selected);
		Assert.True(Vector3.Distance(Play.Find("Drone").transform.position, new Vector3(-5, 0, 0)) < 0.1f);
	}
}
