using System.Linq;
using UnityEngine;
using Xunit;

public class TacticalTests
{
	/// <summary>W pans the rig, t tabs to ShipB, p pauses and resumes, h swings ShipB's hatch.</summary>
	[Fact]
	public void CameraRigPansTabsPausesAndOpensTheHatch()
	{
		Host host = Play.Scene("tactical", "camera.txt").Play(45);
		Transform rig = Play.Find("CameraRig").transform;
		Assert.True(rig.position.z > 1);
		host.Play(65);
		Assert.True(Vector3.Distance(rig.position, new Vector3(20, 0, 10)) < 1);
		host.Play(15);
		Assert.Equal(0, Time.timeScale);
		host.Play(75);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(eHatchState.Moving, Play.Find("ShipB").GetComponent<DemoShip>().hatchState);
		Assert.NotEqual(Quaternion.identity, Play.Find("ShipB").transform.Find("Hatch").localRotation);
		Assert.Equal(Quaternion.identity, Play.Find("ShipA").transform.Find("Hatch").localRotation);
	}

	/// <summary>A click selects ShipA; f f v leave its target one level up; the HUD arrow follows.</summary>
	[Fact]
	public void ClickSelectsAndLevelKeysMoveTheTargetHeight()
	{
		Host host = Play.Scene("tactical", "select.txt").Play(20);
		GameObject ship = Play.Find("ShipA");
		Assert.Equal(ship.transform, Selector.selected);
		Assert.Contains("texture \"arrow\" (x:932, y:692", Engine.Screen());
		host.Play(280);
		Assert.Equal(3, ship.GetComponent<AutoSteer>().target.y);
		Assert.True(ship.transform.position.y > 1.5f);
		Assert.Contains("texture \"arrow\" (x:932, y:632", Engine.Screen());
	}

	/// <summary>Shift+click on the ground builds the path mesh and the ship flies to the point.</summary>
	[Fact]
	public void ShiftClickPlansAPathAndTheShipArrives()
	{
		Host host = Play.Scene("tactical", "autopilot.txt").Play(30);
		AutoSteer steer = Play.Find("ShipA").GetComponent<AutoSteer>();
		Vector3 goal = steer.target;
		Assert.True(Vector3.Distance(goal, Vector3.zero) > 10);
		Assert.Contains(Engine.Screen().Split('\n'), l => l.StartsWith("/PathRenderer(Clone) (0.0, 0.0, 0.0) mesh:40 vertices"));
		host.Play(1770);
		Vector3 p = Play.Find("ShipA").transform.position;
		Assert.True(Vector3.Distance(new Vector3(p.x, 0, p.z), goal) < 1.5f, p.ToString());
		Assert.True(Mathf.Abs(p.y) < 0.1f);

		// Raised one level (f) and sent to a point behind it, the ship turns round and arrives.
		host = Play.Scene("tactical").Input("10 clickon ShipA\n20 key f\n30 mouse 300 250\n35 hold LeftShift 5\n36 click 0\n").Play(40);
		goal = Play.Find("ShipA").GetComponent<AutoSteer>().target;
		Assert.True(goal.z < -5);
		host.Play(1760);
		p = Play.Find("ShipA").transform.position;
		Assert.True(Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(goal.x, 0, goal.z)) < 1.5f, p.ToString());
		Assert.Equal(3, p.y, 1);
	}

	/// <summary>A click on an empty spot hits no ship, so the selection stays, and breaks nothing.</summary>
	[Fact]
	public void ClickOnEmptySpaceKeepsTheSelection()
	{
		Host host = Play.Scene("tactical").Input("5 clickon ShipA\n10 mouse 900 100\n11 click 0\n").Play(20);
		Assert.Equal(Play.Find("ShipA").transform, Selector.selected);
		Assert.True(Play.Find("ShipA").GetComponent<Selector>().selectionEntity.gameObject.active);
		Play.NoExceptions();
	}

	/// <summary>Hovering shows the label; a click turns the icon and performs its new role.</summary>
	[Fact]
	public void IconBarTurnsIconsAndPerformsTheirRoles()
	{
		Host host = Play.Scene("tactical", "hud.txt").Play(22);
		Assert.Contains("label \"Level\" (x:10, y:668", Engine.Screen());
		host.Play(6);
		Assert.Contains("texture \"icon-DownLevel\"", Engine.Screen());
		Assert.Equal(0, Play.Find("ShipA").GetComponent<AutoSteer>().target.y);
		host.Play(32);
		Assert.Contains("texture \"icon-UpLevel\"", Engine.Screen());
		Assert.Equal(3, Play.Find("ShipA").GetComponent<AutoSteer>().target.y);
	}

	/// <summary>Escape opens the options, Sound its window; the slider and the music button act; Reset reloads.</summary>
	[Fact]
	public void OptionsMenuSwitchesWindowsAndResetsTheScene()
	{
		Host host = Play.Scene("tactical", "options.txt").Play(15);
		Assert.Contains("window \"Options\"", Engine.Screen());
		host.Play(10);
		Assert.Contains("window \"Sound Settings Menu\"", Engine.Screen());
		host.Play(20);
		Assert.Equal(0.356f, AudioListener.volume, 2);
		GameObject gui = Play.Find("GUI");
		Assert.False(gui.GetComponent<AudioSource>().enabled);
		Assert.Contains("button \"Music: OFF\"", Engine.Screen());
		host.Play(25);
		Assert.False(gui);
		Assert.False(Play.Find("GUI").GetComponent<OptionsMenu>().enabled);
		Assert.DoesNotContain("window", Engine.Screen());
	}

	/// <summary>A new ship follows the mouse in its box, turns with '.', and drops with physics on.</summary>
	[Fact]
	public void NewShipIsPlacedAndReleased()
	{
		Host host = Play.Scene("tactical", "newship.txt").Play(40);
		Transform ship = Play.Find("Ships").transform.Find("Frigate(Clone)");
		Assert.True(ship.rigidbody.isKinematic);
		Assert.False(ship.collider.enabled);
		Assert.NotNull(Play.Find("DeliveryBox(Clone)"));
		host.Play(30);
		Assert.Equal(3, Play.Find("Ships").transform.childCount);
		Assert.False(ship.rigidbody.isKinematic);
		Assert.True(ship.collider.enabled);
		Assert.Null(Play.Find("DeliveryBox(Clone)"));
		Assert.Equal(30, ship.eulerAngles.y, 0);
	}

	/// <summary>Grids above level 0 fade out; the cursor follows the mouse and radiates with Shift.</summary>
	[Fact]
	public void GridsFadeAndTheCursorFollowsTheMouse()
	{
		Host host = Play.Scene("tactical", "grids.txt").Play(40);
		Transform cursor = Play.Find("GridCursor").transform;
		Vector3 first = cursor.position;
		Assert.True(cursor.localScale.x < 3);
		host.Play(40);
		Assert.Contains("_Alpha=0,", Play.Line("/Grids/Grid3"));
		Assert.Contains("_Alpha=1,", Play.Line("/Grids/Grid0"));
		Assert.True(Vector3.Distance(first, cursor.position) > 10);
		Assert.Equal(3, cursor.localScale.x);
	}

	/// <summary>The battle music rises while a missile flies and falls back when it is gone.</summary>
	[Fact]
	public void BattleMusicFollowsTheMissiles()
	{
		Host host = Play.Scene("tactical", "salvo.txt").Play(299);
		AudioSource music = Play.Find("ActionMusic").GetComponent<AudioSource>();
		Assert.Equal(0, music.volume);
		host.Play(101);
		Assert.Equal(2, Targets.Instance().GetTargets("Missile").Count);
		Assert.Equal(1 - 1 / 1.4f, music.volume, 3);
		host.Play(500);
		Assert.Single(Targets.Instance().GetTargets("Missile"));
		Assert.Equal(1 - 1 / 1.1f, music.volume, 3);
	}
}
