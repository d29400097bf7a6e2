/*
 * Evolves a fixed sequence of per-step thrust and yaw torque commands that drives a simulated body
 * from a start state toward a destination. Each individual is an array of maxSteps GPWaypoints.
 * EvaluateIndividual replays one on the rb body through DoGPWaypoint and ScoreIt, and lower totals
 * are better. CreatePath runs EvaluatePopulation on a worker thread, which repeatedly overwrites
 * the worst individual with genes from the best, then stores the winner in bestPath and its
 * trajectory in positions. CreatePopulation and Initialise (or TestStart) must run first.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;
using System.Threading;

[System.Serializable]
public class GPWaypoint {
	public float acceleration;
	public float torque;

	public GPWaypoint() {}

	[System.NonSerialized]
	public static double maxAcceleration=10000;
	[System.NonSerialized]
	public static double maxTorque=5000;

	[System.NonSerialized]
	protected static System.Random rnd = new System.Random();
	
	public double Rand() { return rnd.NextDouble(); }


	public void Init() {
		// Values are drawn uniformly from [-max, max); for example, Rand 0.75 gives 0.25 * 2 *
		// 10000 = 5000.
		acceleration = (float)((Rand()-0.5) * maxAcceleration * 2);
		torque = (float)((Rand()-0.5) * maxTorque * 2);
	}
	
	public void Imprint(GPWaypoint src) {
		// Moves 99% of the way to the source, so 0 imprinted with 1000 becomes 990 and the gene is
		// nearly copied.
		acceleration = Mathf.Lerp(acceleration, src.acceleration, 0.99f);
		torque = Mathf.Lerp(torque, src.torque, 0.99f);
	}
	
	public void Mutate() {
        double acc = (Rand()-0.5) * maxAcceleration * 2;
        // Mutation only drifts 1% toward a fresh random value, so 5000 with a draw of -5000
        // becomes 4900.
        acceleration = Mathf.Lerp(acceleration, (float)acc, 0.01f);
        double trq = (Rand()-0.5) * maxTorque * 2;
        torque = Mathf.Lerp(torque, (float)trq, 0.01f);     
	}
}


[System.Serializable]
public class GeneticPathGenerator  {
	/// <summary>
	/// Holds GPWaypoint[] arrays, each maxSteps long, and GetIndividual casts them back.
	/// </summary>
	protected Boo.Lang.List population = new Boo.Lang.List();
	protected int populationSize = 300;
	protected int maxSteps = 4000;
	
	protected double ImprintCoeff = 0.50;
    protected double MutationCoeff = 0.01;
	
	protected BRigidBody startBody;
	protected BRigidBody destBody;
	protected BRigidBody rb;

	protected double maxSpeed = 20;
	protected double maxAngularVelocity = 10;
	
	protected double deltaTime = 0.02;
	
	protected Vector3 target;
	protected Vector3 targetVelocity;
	
	public bool pump = false;
	public Boo.Lang.List positions = new Boo.Lang.List();

	public GPWaypoint[] bestPath;	

		
	public GeneticPathGenerator() {}
	
	[System.NonSerialized]
	protected static System.Random rnd = new System.Random();
		
    public double Rand() { return rnd.NextDouble(); }
    
	public GPWaypoint[] CreateIndividual() {
		var individual = new GPWaypoint[maxSteps];

		for(int i = 0; i < maxSteps; i++) {
			individual[i] = new GPWaypoint();
			individual[i].Init();
		}
		return individual;
	}

	public void ReRandomizePopulation() {
		foreach(GPWaypoint[] individual in population){
			foreach(GPWaypoint wp in individual){
				wp.Init();
			}
		}
	}

	public void CreatePopulation() {
		for(int i = 0; i < populationSize; i++) {
			population.Add(CreateIndividual());
		}
	}


	/// <summary>
	/// Genes are matched by index, so src and dst both need maxSteps entries. Imprint and mutation
	/// are drawn independently and can both hit the same gene.
	/// </summary>
	public void Imprint(GPWaypoint[] src, GPWaypoint[] dst) {
		for(int i = 0; i < maxSteps; i++) {

			if(Rand() <= ImprintCoeff) {
				dst[i].Imprint(src[i]);
			}

			if(Rand() <= MutationCoeff) {
				dst[i].Mutate();
			}
		}
	}
	
	public void Initialise(BRigidBody _startBody, BRigidBody _destBody) {
		startBody = _startBody;
		destBody = _destBody;
		// rb is a separate body built from startBody. Every simulation steps rb, and InitCircuit
		// re-initialises it from startBody.
		rb = new BRigidBody(startBody);
	}


	public void TestStart(GameObject go, Vector3 targetPosition) {
		startBody = new BRigidBody(go);
		destBody = new BRigidBody();
		destBody.position = targetPosition;
		destBody.velocity = new Vector3(0, 0, 0);

		Initialise(startBody, destBody);
		CreatePath();
	}
	
	// Steps fixedDeltaTime - (0.02f)
	public void DoGPWaypoint(GPWaypoint wp) {
				
		// Get the speed
		Vector3 worldSpeed = Vector3.ClampMagnitude(rb.rotation * Vector3.forward * rb.velocity.magnitude, (float)maxSpeed);
		
		// Get the change required in speed
		Vector3 changeInSpeed = (worldSpeed - rb.velocity) * (float)rb.mass;
    
    	// Alter the angular velocity
        Vector3 desiredAngularVelocity = Vector3.ClampMagnitude(rb.angularVelocity, (float)maxAngularVelocity);
        // The heading term asks for the same speed along the forward axis, capped at maxSpeed and
        // scaled by mass. The torque term is zero until the angular velocity exceeds
        // maxAngularVelocity, and then it opposes the excess.
        Vector4 changeInTorque = rb.inertia * (Vector4)(desiredAngularVelocity - rb.angularVelocity);
        
		rb.AddTorque(new Vector3(0, wp.torque, 0) + (Vector3)changeInTorque);
		// The gene's thrust acts along the current heading, added to the heading correction.
		rb.AddForce(rb.rotation * Vector3.forward * wp.acceleration + changeInSpeed);	
		rb.Step(deltaTime);
		
	}

	public double EvaluateIndividual(GPWaypoint[] individual) {
		InitCircuit();
		
		// The four entries are distance, velocity mismatch, yaw rate and elapsed time. Starting
		// them at infinity lets the first step set them.
		float[] fitness = new float[] {
			float.PositiveInfinity,
			float.PositiveInfinity,
			float.PositiveInfinity,
			float.PositiveInfinity
		};
		

		for(int i = 0; i < maxSteps; i++) {
			DoGPWaypoint(individual[i]);
			fitness = ScoreIt(individual[i], fitness, i);
		}
		
		
		double result = 0;
		// The sum is the fitness, and lower is better because EvaluatePopulation sorts ascending.
		foreach(float score in fitness) {
			result += score;
		}
				
		return result;
	}
	
	public void InitCircuit() {
		rb.Init(startBody);
	}
	
	public float[] ScoreIt(GPWaypoint wp, float[] score, float step) {

		// The distance minus 0.01 is truncated and floored at 0, so 3.7 gives 3 and a term of
		// 3000. Movement within the same whole unit never changes the score.
		int distance = Mathf.Max(0,(int)(((destBody.position- rb.position).magnitude)-0.01));
	    // The comparison is strict, so the other three terms are recorded only at the first step
	    // reaching a new closest whole-unit distance.
	    if(score[0] > distance*1000){
		    score[0] = (float)(distance*1000);
		    // Velocity mismatch with the destination, truncated to whole units and weighted 10000
		    // per unit.
		    score[1] = (float)Mathf.Max((int)((destBody.velocity - rb.velocity).magnitude - 0), 0)*10000;
		    // Squared yaw rate at that moment, so 0.5 gives 2500.
		    score[2] = (float)(Math.Pow(rb.angularVelocity.y, 2) * 10000);
		    // Fraction of the run elapsed, so step 2000 of 4000 adds 5 and reaching the same
		    // distance earlier scores lower.
		    score[3] = (float)(step / maxSteps) * 10f;
	    }

		return score;
	}

	public void EvaluatePopulation() {
		float[] fi = new float[populationSize];

		List<object> ofgo = new List<object>();
		for(int i = 0; i < populationSize; i++) {
			fi[i] = (float)EvaluateIndividual(GetIndividual(i));
			ofgo.Add(i);
		
		}
		int iter = 0;
		int besti = 0;
		int worsti = 0;
		for(;;){
		
			// The comparer truncates the score difference to int, so slots scoring within less
			// than 1 of each other compare as equal and have no fixed order.
			ofgo.Sort((a, b) => (int)(fi[(int)a] - fi[(int)b]));
			besti = (int)ofgo[0];
			worsti = (int)ofgo[populationSize-1];
			
			// The check comes after the sort, so besti reflects the last re-evaluation. In all,
			// 10001 improvement rounds run.
			if(iter > 10000) break;
			iter++;
			
			// rnd.Next excludes its upper bound, so the offset is 0 to populationSize-2 and
			// idxNext can equal worsti.
			int idxNext = (worsti + rnd.Next(0, populationSize-1)) % populationSize;

            // The best individual is almost always the donor; about one round in 1000 uses the
            // random slot instead.
            if(Rand() < 0.999){
				Imprint(GetIndividual(besti), GetIndividual(worsti));
			} else {
				Imprint(GetIndividual(idxNext), GetIndividual(worsti));
			}
						
			// Only the changed slot is re-scored, because no other slot's genes changed.
			fi[worsti] = (float)EvaluateIndividual(GetIndividual(worsti));
		}		
		// The winner is replayed to record its trajectory. Both positions and bestPath are written
		// from the worker thread.
		positions = CollectPositions(GetIndividual(besti));
		bestPath = GetIndividual(besti);
	
	}

	public Boo.Lang.List CollectPositions(GPWaypoint[] individual) {
		var result = new Boo.Lang.List();
		InitCircuit();
	
		for(int i = 0; i < maxSteps; i++) {
			DoGPWaypoint(individual[i]);
			result.Add(rb.position);
		}
		return result;
	}

	public GPWaypoint[] GetIndividual(int index) {
		return (GPWaypoint[])population[index];
	}
	
	public System.Threading.Thread thrd;
	
	public void CreatePath() {
		// Time.fixedDeltaTime is read here, before the thread starts, so the worker steps with a
		// fixed value.
		deltaTime = Time.fixedDeltaTime;
		// Start returns at once; positions and bestPath are filled only when EvaluatePopulation
		// finishes.
		thrd = new System.Threading.Thread(EvaluatePopulation);
		thrd.Start();
	}
}
