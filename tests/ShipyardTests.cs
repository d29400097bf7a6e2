using System.Linq;
using UnityEngine;
using Xunit;

public class ShipyardTests
{
	/// <summary>The tagged nodes are fitted with turrets, guns, hatches, plasma tubes and a gun
	/// emitter; the hatch doors register with the ship and OpenHatches turns them; FitoutHull makes the
	/// hatch nodes missile hatches too.</summary>
	[Fact]
	public void TaggedNodesAreFittedAndHatchesOpen()
	{
		Host host = Play.Scene("shipyard").Play(2);
		Transform hull = Play.Find("Battleship").transform.Find("Hull");
		Assert.NotNull(hull.Find("TurretBase/TurretProto(Clone)").GetComponent<Turret>());
		Assert.NotNull(hull.Find("TurretBase/TurretProto(Clone)/GunMount/GunProto(Clone)").GetComponent<TurretGun>());
		Assert.False(hull.Find("TurretBase").renderer.enabled);
		Assert.Equal(Color.green, hull.Find("HatchPort/TubeProto(Clone)").GetComponent<PlasmaCannon>().color);
		Assert.Equal(0.01f, hull.Find("Exhaust/Gun(Clone)").localScale.x, 4);
		Transform door = hull.Find("HatchStarboard/HatchDoor(Clone)");
		Ship ship = Play.Find("Battleship").GetComponent<Ship>();
		ship.OpenHatches();
		Assert.Equal(90, Quaternion.Angle(Quaternion.identity, door.rotation), 1);
		Assert.Equal(Quaternion.identity, hull.Find("HatchStarboard").rotation);
		Play.Find("Battleship").GetComponent<FitoutHull>().Fitout();
		host.Play(2);
		ship.OpenHatches();
		Assert.Equal(90, Quaternion.Angle(Quaternion.identity, hull.Find("HatchStarboard").rotation), 1);
		Assert.NotNull(hull.Find("HatchStarboard").GetComponent<MissileTube>());
	}

	/// <summary>The ship is built from BattleShip_04 under Ships with its nodes where the XML puts
	/// them (divided by 100); a definition with no XML file becomes an empty object.</summary>
	[Fact]
	public void ShipIsBuiltFromItsXmlDefinition()
	{
		Play.Scene("shipyard").Play(2);
		Transform ship = Play.Find("Ships").transform.Find("Ship");
		Assert.Equal(new Vector3(0, 1.5f, 4), ship.Find("Bridge").localPosition);
		Assert.Equal(180, ship.Find("Engine").eulerAngles.y, 1);
		Assert.Equal(new Vector3(0, 0, -5), ship.Find("Engine/EngineModel(Clone)").position);
		Assert.NotNull(ship.Find("Hull/HullModel(Clone)"));
		Transform missing = ship.Find("Turret_04");
		Assert.Equal(new Vector3(2.5f, 1, 0), missing.localPosition);
		Assert.Equal(0, missing.childCount);
		Play.NoExceptions();
		// A Transform with neither type nor instance makes nothing, and the rest is still built.
		System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
		xml.LoadXml("<Transform type=\"Frame\"><Transform TransX=\"100\"/><Transform type=\"Mast\"/></Transform>");
		GameObject frame = Play.Find("ShipDefs").GetComponent<ShipDefs>().ProcessElement(xml.DocumentElement, null);
		Assert.Equal(1, frame.transform.childCount);
		Assert.NotNull(frame.transform.Find("Mast"));
	}

	/// <summary>The prefabs are lined up along x, spacing apart, from the line-up's position.</summary>
	[Fact]
	public void ShipsAreLinedUpAlongX()
	{
		Play.Scene("shipyard").Play(2);
		Assert.Equal(new Vector3(-20, 0, 40), Play.Find("Corvette(Clone)").transform.position);
		Assert.Equal(new Vector3(0, 0, 40), Play.Find("Frigate(Clone)").transform.position);
		Assert.Equal(new Vector3(20, 0, 40), Play.Find("Cruiser(Clone)").transform.position);
	}

	/// <summary>The beam's mesh grows as its points travel out, and goes on once the ring
	/// start has passed all 100 points (frame 612).</summary>
	[Fact]
	public void LaserBeamGrows()
	{
		Host host = Play.Scene("lab:Laser").Play(10);
		MeshFilter beam = Play.Find("Laser").GetComponent<MeshFilter>();
		int first = beam.mesh.vertices.Length;
		host.Play(50);
		Assert.True(beam.mesh.vertices.Length > first);
		Assert.True(beam.mesh.vertices.Max(v => v.x) > 5);
		host.Play(640);
		Assert.Equal(200, beam.mesh.vertices.Length);
		Play.NoExceptions();
	}

	/// <summary>The child positions are listed on screen; the shield burn point follows the mouse;
	/// the level cursor radiates and collapses.</summary>
	[Fact]
	public void TestRigsShowLabelsAndMaterialValues()
	{
		Play.Scene("lab:orthrotationtest").Play(2);
		Assert.Contains("label \"(1.0, 2.0, 2.0)\" (x:10, y:10", Engine.Screen());
		Assert.Contains("label \"(2.0, 2.0, 3.0)\" (x:10, y:70", Engine.Screen());

		Host host = Play.Scene("lab:ShieldTest", "shieldtest.txt").Play(20);
		string first = Play.Line("/Shield");
		Assert.Contains("_BurnPointX=1.24", first);
		host.Play(20);
		Assert.Contains("_BurnPointX=-0.83", Play.Line("/Shield"));

		host = Play.Scene("lab:CursorLevel").Play(30);
		Transform cursor = Play.Find("CursorLevel").transform;
		float scale = cursor.localScale.x;
		host.Play(30);
		Assert.NotEqual(scale, cursor.localScale.x);
		cursor.GetComponent<CursorLevel>().Collapse();
		host.Play(30);
		Assert.Null(Play.Find("CursorLevel"));
	}
}
