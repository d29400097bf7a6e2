/*
 * Evolves open-loop steering programs for a rigid body with a steady-state genetic algorithm.
 * Start saves the body's starting state in initRB and starts EvaluatePopulation. That coroutine
 * builds populationSize sequences of GPWaypoint commands and scores each one by replaying it
 * through DoGPWaypoint and ScoreIt from the restored starting state. It then keeps overwriting the
 * worst individual with genes from the best and re-scoring it. Every so often it replays the best
 * with its path drawn through a PathMesher. Lower totals are better.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class GeneticSteerII		 : MonoBehaviour {
	public Transform pathRenderer;
	
	/// <summary>
	/// rb is the body that each simulation drives, and initRB holds its starting state. Init copies
	/// initRB back into rb, so every individual starts from the same state.
	/// </summary>
	protected BRigidBody rb;
	protected BRigidBody initRB;
	
	protected Transform pr;
	protected Transform pr2;
	
	protected int populationSize	 = 2000;
	protected int maxPopulation		 = 2000;
	protected List population		 = new List();
	protected int maxSteps			 =  4000;
	
	protected int width				 =  150;
	protected int height			 =  150;

	/// <summary>
	/// These are per-step probabilities used by Imprint. About half of a winner's steps are copied,
	/// and about one step in a hundred is mutated.
	/// </summary>
	protected double ImprintCoeff	 = 0.5;
	protected double MutationCoeff	 = 0.01;
	
	protected double maxSpeed	 = 20;
	protected double maxAngularVelocity	 = 10;
	
	protected Vector3 target;
	protected Vector3 targetVelocity;
	
	public void Start(){	
		rb	 = new BRigidBody(gameObject);
		initRB	 = new BRigidBody(gameObject);
		
		if(pr == null){
			pr	 = (Transform)Instantiate(pathRenderer, new Vector3(0,0,0), Quaternion.identity);
			pr2	 = (Transform)Instantiate(pathRenderer, new Vector3(0,0,0), Quaternion.identity);
		}
		
		StartCoroutine(EvaluatePopulation());
	}
	
	/// <summary>
	/// Debug lines last a single frame, so the target circle is redrawn on every Update.
	/// </summary>
	public void Update(){
		DrawCircle(target, 1, Color.red);
	}
	
	public void CreatePopulation(Vector3 start, Vector3 goal){
		for (int i = 0; i < populationSize; i++){
			population.Add(CreateIndividual(start, goal));
		}
	}
	
	public GPWaypoint[] CreateIndividual(Vector3 start, Vector3 goal){
		GPWaypoint[] temp	 = new GPWaypoint[maxSteps];
		
		for (int i = 1; i < maxSteps+1; i++){
			Vector3 pos	 = Vector3.Lerp(start, goal, (float)i/maxSteps);
			GPWaypoint wp	 = new GPWaypoint();
			wp.Init();
			temp[i-1]	 = wp;
		}
		return temp;
	}
	
	/// <summary>
	/// Each step is decided independently: it may be copied from src, then it may be mutated. Both
	/// arrays need at least maxSteps entries.
	/// </summary>
	public void Imprint(GPWaypoint[] src, GPWaypoint[] dst){
		for(int i = 0; i < maxSteps; i++){
			if(Random.value <= ImprintCoeff){
				dst[i].Imprint(src[i]);
			}
			if(Random.value <= MutationCoeff){
				dst[i].Mutate();
			}
		}
	}
	
	/// <summary>
	/// Runs one simulation step. The force term turns the velocity toward the body's facing at its
	/// current speed, capped at maxSpeed. The torque term pushes back only the part of the angular
	/// velocity above maxAngularVelocity, so it is zero below that limit. The waypoint's yaw torque
	/// and forward thrust are added before stepping by the fixed timestep.
	/// </summary>
	public void DoGPWaypoint(GPWaypoint wp){
		// Hacky but... whatever.
		var vel	 = Vector3.ClampMagnitude(rb.rotation * Vector3.forward * rb.velocity.magnitude, (float)maxSpeed);
		var force	 = (vel-rb.velocity) * (float)rb.mass;
		var torque	 = rb.inertia * (Vector4)(Vector3.ClampMagnitude(rb.angularVelocity, (float)maxAngularVelocity)-rb.angularVelocity);
		
		rb.AddTorque(new Vector3(0, wp.torque, 0) + (Vector3)torque);
		rb.AddForce((rb.rotation * Vector3.forward * wp.acceleration) + force);
		rb.Step(Time.fixedDeltaTime);
	}
	
	public double EvaluateIndividual(GPWaypoint[] individual, bool draw){
		var positions	 = new List();
		// Resetting the body first is what makes scores from different individuals comparable.
		Init();
	
		var score	 = new float[4] { float.PositiveInfinity, // Target dist
			float.PositiveInfinity, // Target Vel
			float.PositiveInfinity, // target Angular Vel
			float.PositiveInfinity}; // Time to target
		for (int n = 0; n < maxSteps; n++){
			DoGPWaypoint(individual[n]);
			score	 = ScoreIt(individual[n], score, n);
			if(draw)
				positions.Add(rb.position);
		}
		if(draw){
				DrawPath(positions);
		}
		double total	 = 0;
		foreach (float n in score)
			total	 += n;
		return total;
	}

	public void Init(){
		rb.Init(initRB);
	}
	
	public GPWaypoint[] GetIndividual(int index){
		return population[index] as GPWaypoint[];	
	}
	
	/// <summary>
	/// Keeps the state from the step of closest approach. Distance is reduced by 0.01, truncated to
	/// whole units and weighted by 1000, so 3.7 units scores 3000. The other entries are rewritten
	/// only when this value strictly drops. score[3] is the fraction of the run used, so step 1000
	/// of 4000 gives 0.25. The first call always records, because every entry starts at infinity.
	/// </summary>
	public float[] ScoreIt(GPWaypoint wp, float[] score, float step){
		int distanceToTarget	 = Mathf.Max(0, (int)((target-rb.position).magnitude - 0.01));
		if(score[0] <= distanceToTarget*1000.0)
			return score;
		score[0]	 = (float)(distanceToTarget*1000.0);
		score[1]	 = (float)(Mathf.Max((int)((targetVelocity - rb.velocity).magnitude - 0.01), 0)*1000.0);
		score[2]	 = (float)(System.Math.Pow(rb.angularVelocity.y, 2)*1000.0);
		score[3]	 = step/maxSteps;
		return score;
	}
	
	public IEnumerator EvaluatePopulation(){
		target	 = new Vector3(-50, 0, 200);
		targetVelocity	 = new Vector3(10, 0, 10);
		
		CreatePopulation(Vector3.zero, target);
		float[] scores	 = new float[maxPopulation];
		for(int n = 0; n < maxPopulation; n++){
			scores[n]	 = (float)EvaluateIndividual(GetIndividual(n),false);
		}
		yield return null;
		// Counts passes since the last replay. A replay happens once i exceeds 10, which is every
		// twelfth pass. Only replays yield, so twelve full 4000-step re-evaluations run between
		// frames.
		int i	 = 0;
		for(;;){
			var loser	 = 0;
			var best	 = 0;
			// The highest score becomes the loser and the lowest the best. Ties keep the earlier
			// index, and if every score ties, both stay 0.
			for(int j = 0; j < scores.Length; j++){
				if(scores[loser] < scores[j])
					loser	 = j;
				if(scores[best] > scores[j])
					best	 = j;
			}
			
			var other	 = (loser + Random.Range(0, maxPopulation-1)) % maxPopulation;
			// Only the changed loser is re-scored; every other cached score stays valid.
			Imprint(GetIndividual(best), GetIndividual(loser));
			scores[loser]	 = (float)EvaluateIndividual(GetIndividual(loser),false);
			
			// Show replay?
			if(i > 10){ // Lower for production.
				yield return null;
				EvaluateIndividual(GetIndividual(best), true);
				yield return null;
				i = 0;
			}
			else{
				i++;
			}
		}
	}
	
	public void DrawPath(List positions){
		PathMesher pm	 = pr.GetComponent(typeof(PathMesher)) as PathMesher;
		pm.ChangeMesh(positions, new List());
	}
	
	/// <summary>
	/// Draws 359 segments between points one degree apart on a horizontal circle of radius r around
	/// p. The first point only seeds last.
	/// </summary>
	public void DrawCircle(Vector3 p, float r, Color c){
		var first	 = false;
		var last	 = new Vector3();
		for(int n = 0; n < 360; n++){
			// One segment per degree.
			var x	 = Mathf.Sin(Mathf.Deg2Rad*n)*r;
			var z	 = Mathf.Cos(Mathf.Deg2Rad*n)*r;
			var cur	 = (new Vector3(x, 0, z) + p);
			if(first)
				Debug.DrawLine(cur, last, c);
			last	 = cur;
			first	 = true;
		}
	}

}
