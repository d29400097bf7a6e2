using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LabTests
{
	/// <summary>A script's own state, which the rigs show only through the paths they draw.</summary>
	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	static int PathVertices() { return Play.Find("PathRenderer(Clone)").GetComponent<MeshFilter>().mesh.vertices.Length; }

	/// <summary>The A* search matches the goal within the states' tolerance and draws the path
	/// from the start to (100, 0, 100). Each move starts from its parent state, so a turn keeps the
	/// parent's speed.</summary>
	[Fact]
	public void AstarFindsAndDrawsThePathToTheGoal()
	{
		Host host = Play.Scene("lab:AstarDrive").Play(9490);
		Assert.Empty(Astar.path);
		host.Play(2);
		Assert.Contains("[9491] Path found", Engine.log);
		RouteState[] path = Astar.path.Cast<RouteState>().ToArray();
		Assert.True(Vector3.Distance(path[0].position, new Vector3(100, 0, 100)) < 1.1f);
		Assert.Equal(Vector3.zero, path[path.Length - 1].position);
		Assert.Equal(path.Length * 2, PathVertices());
		RouteState moving = new RouteState(Vector3.zero, 0, 0, new Vector3(0, 0, 10));
		Assert.Equal(10, Play.Find("Ship").GetComponent<AstarDrive>().GetNeighbours(moving)[0].velocity.magnitude, 3);
	}

	/// <summary>Opening the widgets gives the order power and redraws the path; dragging the needle
	/// turns and powers the order and redraws the path again.</summary>
	[Fact]
	public void NavWidgetsOpenRevealAndTheirNeedleChangesTheOrder()
	{
		Host host = Play.Scene("lab:BPhysics", "bphysics.txt").Play(5);
		Assert.Equal(4, PathVertices());
		host.Play(95);
		Assert.Contains("[6] NavPath.OpenGadgies", Engine.log);
		Assert.Contains("[6] ShipWidget.OpenGadgies", Engine.log);
		Assert.Equal(2, Play.Count("/NavWidget(Clone)"));
		Assert.Contains("scale(3.5, 3.5, 3.5)", Play.Line("/NavWidget(Clone)"));
		Assert.Equal(258, PathVertices());
		host.Play(30);
		NavWidget turned = Play.Find("NavWidget(Clone)").GetComponent<NavWidget>();
		Assert.Equal(45, turned.steering.y, 0);
		Assert.NotEqual(1, turned.power);
		Assert.Equal(266, PathVertices());
	}

	/// <summary>Once the population is scored, evolution lowers the best score and the paths are drawn.</summary>
	[Fact]
	public void GeneticSteeringLowersTheBestScore()
	{
		Host host = Play.Scene("lab:GeneticSteer").Play(101);
		GeneticSteer steer = Play.Find("Ship").GetComponent<GeneticSteer>();
		float first = ((IEnumerable)Field(steer, "population")).Cast<SteeringIndividual>().Min(i => i.score);
		Assert.True(PathVertices() > 2);
		host.Play(800);
		Assert.True(((IEnumerable)Field(steer, "population")).Cast<SteeringIndividual>().Min(i => i.score) < first);
	}

	/// <summary>After scoring the population the best individual's path is replayed and drawn.</summary>
	[Fact]
	public void GeneticWaypointSteeringDrawsTheBestPath()
	{
		Play.Scene("lab:GeneticSteerII").Play(15);
		Assert.Equal(8000, PathVertices());
		// A closest approach of 5 units is kept while the craft stands farther off, at its start.
		GeneticSteerII steer = Play.Find("Ship").GetComponent<GeneticSteerII>();
		steer.Init();
		Assert.Equal(5000, steer.ScoreIt(null, new float[] { 5000, 0, 0, 0 }, 1)[0]);
	}

	/// <summary>A click on the ship and one on the ground start the worker thread; when it ends the
	/// evolved path is drawn and handed to PathGui.</summary>
	[Fact]
	public void SteeringComplexDrawsThePathWhenTheThreadEnds()
	{
		Host host = Play.Scene("lab:SteeringComplex", "steeringcomplex.txt").Play(13);
		MeshFilter mesh = Play.Find("PathRenderer(Clone)").GetComponent<MeshFilter>();
		Assert.Null(mesh.mesh);
		Stopwatch clock = Stopwatch.StartNew();
		while (mesh.mesh == null && clock.ElapsedMilliseconds < 50000)
		{
			host.Play(10);
			System.Threading.Thread.Sleep(20);
		}
		Assert.Equal(8000, mesh.mesh.vertices.Length);
		Assert.Equal(4000, Play.Find("Ship").GetComponent<PathGui>().positions.Count);
		// A closest approach of 1 unit is kept while the body stands farther off, at its start.
		GeneticPathGenerator gpg = (GeneticPathGenerator)Field(Play.Find("Ship").GetComponent<SteeringComplex>(), "gpg");
		gpg.InitCircuit();
		Assert.Equal(1000, gpg.ScoreIt(null, new float[] { 1000, 0, 0, 0 }, 1)[0]);
	}

	/// <summary>Each generation flies every network and draws a path; the networks' weights evolve.</summary>
	[Fact]
	public void NeuralNetworksEvolveAndDrawTheirPaths()
	{
		Host host = Play.Scene("lab:Neurons").Play(2);
		Neurons neurons = Play.Find("Ship").GetComponent<Neurons>();
		System.Func<float> weights = () => ((IEnumerable)Field(neurons, "RBMS")).Cast<IEnumerable>()
			.SelectMany(rbm => rbm.Cast<NeuroInput[]>()).SelectMany(layer => layer)
			.Sum(n => ((float[])Field(n, "weights")).Sum());
		float before = weights();
		Assert.Equal(400, PathVertices());
		host.Play(3);
		Assert.NotEqual(before, weights());
	}

	/// <summary>Every individual is flown and scored, then the others become mutated copies of the
	/// best, one generation on.</summary>
	[Fact]
	public void CartesianProgramsAreScoredAndMutated()
	{
		Play.Scene("lab:Recind_AutoSteer").Play(150);
		Phenotype[] pop = ((IEnumerable)Field(Play.Find("Ship").GetComponent<Recind_AutoSteer>(), "pop")).Cast<Phenotype>().ToArray();
		Assert.Equal(10, pop.Length);
		Assert.Equal(9, pop.Count(p => p.generation == 1));
		Assert.True(pop[0].score > 0);
		Assert.Equal(10, Time.timeScale);
		// Every node that an evaluated node reads is evaluated too; slots below I are the inputs.
		bool[] evaluate = (bool[])Field(pop[0], "ToEvaluate");
		int[,] genes = (int[,])Field(pop[0], "Genes");
		int inputs = (int)Field(pop[0], "I");
		for (int n = 0; n < evaluate.Length; n++)
			for (int c = 1; evaluate[n] && c < 3; c++)
				Assert.True(genes[n, c] < inputs || evaluate[genes[n, c] - inputs]);
	}
}
