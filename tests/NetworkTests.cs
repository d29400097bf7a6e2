using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	/// <summary>Start Server starts the stand-in server on the typed port, and the Connect button
	/// under it takes no part of that click; a port that is not a number is reported and the scene goes
	/// on; a right-click on the ground spawns a networked ship.</summary>
	[Fact]
	public void ServerStartsOnTheTypedPortAndReportsABadOne()
	{
		Host host = Play.Scene("network", "network.txt").Play(30);
		Assert.Contains(Engine.log, l => l.StartsWith("[23] Network.InitializeServer connections=32 port=26000"));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Network.Connect"));
		host.Play(20);
		Assert.Contains(Engine.log, l => l.StartsWith("[43] Exception in Server on Networking: FormatException"));
		Assert.Contains("textfield \"abc\"", Engine.Screen());
		host.Play(10);
		Transform ship = Play.Find("Ships").transform.Find("NetShip(Clone)");
		Assert.True(Vector3.Distance(ship.position, new Vector3(12, 0, -11.7f)) < 0.5f);
	}

	/// <summary>Released clicks add waypoints that the followers fly to, and a follower waits for its
	/// first; a dragged spline marker reshapes the spline, which turns smoothly through its control
	/// points; w and q move and turn the camera; a waypoint added after arrival is flown to.</summary>
	[Fact]
	public void ClickControlAddsWaypointsFollowersFlyAndMarkersReshape()
	{
		Host host = Play.Scene("network", "control.txt").Play(60);
		Mesh spline = Play.Find("PathRenderer(Clone)").GetComponent<MeshFilter>().mesh;
		Vector3 before = spline.vertices[300];
		host.Play(8);
		Assert.Equal(6, Play.Count("/ControlMarker(Clone)"));
		Assert.Contains("(15.0, 0.0, 30.1)", string.Join(" ", Engine.Screen().Split('\n').Where(l => l.StartsWith("/ControlMarker(Clone) "))));
		Vector3[] v = Play.Find("PathRenderer(Clone)").GetComponent<MeshFilter>().mesh.vertices;
		Assert.NotEqual(before, v[300]);
		// 80 samples a segment: the heading into each inner control point carries on out of it.
		System.Func<int, Vector3> centre = i => (v[2 * i] + v[2 * i + 1]) / 2;
		foreach (int k in new[] { 80, 160 })
			Assert.InRange(Vector3.Angle(centre(k) - centre(k - 1), centre(k + 1) - centre(k)), 0, 10);
		Assert.True(Play.Line("/Ships/Steerer").Split(") (").Length > 10);
		host.Play(62);
		Transform camera = Play.Find("MainCamera").transform;
		Assert.True(camera.position.z > 0);
		Assert.Equal(15, camera.eulerAngles.y, 0);
		host.Play(770);
		Assert.True(Vector3.Distance(Play.Find("Steerer").transform.position, new Vector3(10, 0, -15)) < 0.5f);
		Assert.True(Vector3.Distance(Play.Find("RBFollower").transform.position, new Vector3(-10, 0, 15)) < 3);
		Assert.True(Play.Find("Follower").transform.position.z > 15);
		Play.NoExceptions();
		// The recomputed line runs from where the ship stands and is flown from its first sample on.
		Play.Find("Steerer").BroadcastMessage("AddVisibleControlPoint", new Vector3(12, 0, -15));
		host.Play(10);
		Vector3[] line = Play.Line("/Ships/Steerer").Split("line:")[1].Split(") (").Take(10)
			.Select(s => s.Trim('(', ')', ' ').Split(", ").Select(c => float.Parse(c, System.Globalization.CultureInfo.InvariantCulture)).ToArray())
			.Select(c => new Vector3(c[0], c[1], c[2])).ToArray();
		Assert.Contains(line, p => Vector3.Distance(p, Play.Find("Steerer").transform.position) < 0.5f);
		host.Play(290);
		Assert.True(Vector3.Distance(Play.Find("Steerer").transform.position, new Vector3(12, 0, -15)) < 0.5f);
	}

	/// <summary>A right-click with the Launcher selected launches one missile from each tube as one
	/// salvo, aimed at the clicked point.</summary>
	[Fact]
	public void RightClickLaunchesASalvoAtThePoint()
	{
		Host host = Play.Scene("network", "salvo-network.txt").Play(30);
		Vector3 point = new Vector3(20, 0, 20);
		Transform[] missiles = Play.Find("Missiles").transform.Cast<Transform>().ToArray();
		Assert.Equal(2, missiles.Length);
		Assert.All(missiles, m => Assert.True(Vector3.Angle(m.rigidbody.velocity, point - m.position) < 2));
		host.Play(470);
		Assert.Equal(0, Play.Find("Missiles").transform.childCount);
		Assert.Equal(2, Play.Count("/Explosion(Clone) (20.0, 0.1, 16.5)"));
	}
}
