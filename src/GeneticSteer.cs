/*
 * Evolves timed steering programs for this object inside a Unity coroutine and draws each tried
 * path. An individual is a list of SteerInstructions that each set a held thrust or yaw torque
 * once their time has passed. EvaluateIndividual replays one on a freshly built body, applying
 * Drive and Slew every fixed step. It scores the run by closest approach to the target, velocity
 * mismatch there and steps used, and lower is better. EvaluatePopulation scores everyone once,
 * then loops forever grafting genes into the worst individual and re-scoring it and the best.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;





[System.Serializable]
public class SteerInstruction {
	// Store what we need to pass to the physics engine to make the selected steer option
	// such as torque or accelerate
	
	public eSteerInstructionType type;
	/// <summary>
	/// For torque this is the yaw torque and for accelerate the thrust; Drive clamps it to
	/// ±maxTorque or ±maxForce.
	/// </summary>
	public float force;
	/// <summary>
	/// Elapsed simulation seconds after which the instruction may fire.
	/// </summary>
	public float time;
	
	public SteerInstruction() {}
	
	public void Copy(SteerInstruction rhs) {
		type = rhs.type;
		force = rhs.force;
		time = rhs.time;
	}
}


[System.Serializable]
public class SteeringIndividual {
	// Represents a series of steps that can be taken at a particular time
	
	public Boo.Lang.List instructions;
	public float score;
	public int generation;
	
	public SteeringIndividual() {}
}


[System.Serializable]
public class GeneticSteer : MonoBehaviour {

	public Transform pathRenderer;
	
	protected BRigidBody rb;
	protected Transform pr;
	protected Boo.Lang.List population;
	protected int populationSize = 100;
	
	protected int maxIndividualLength = 100;
	protected int maxSteps = 500;
	
	protected Vector3 target;

	protected float torque;
	protected float force;
	
	protected double maxTorque = 20;
	protected double maxForce = 40;
	
	protected double GeneGraftCoeff = 0.5;
    protected double MutationCoeff = 0.01;
    
	public void Start() {
		rb = new BRigidBody(gameObject);
		// The path renderer is instantiated only once and reused for every drawn path.
		if(pr == null) pr = (Transform)(Instantiate(pathRenderer, new Vector3(0, 0, 0), Quaternion.identity));
		CreatePopulation();
		
		StartCoroutine(EvaluatePopulation());
	}

	public void Update() {
		DrawCircle(target, 1, Color.red);
	}

	public void CreatePopulation() {
		population = new Boo.Lang.List();
		
		for(int i = 0; i < populationSize; i++) {
			var indiv = new SteeringIndividual();
			indiv.instructions = new Boo.Lang.List();
			
			for(int si = 0; si < maxIndividualLength; si++) {
				indiv.instructions.Add(RandomSteerInstruction());
			}
			
			population.Add(indiv);
		}
	}
	
	public Boo.Lang.List<object> TimeSort(Boo.Lang.List individual) {
		return individual.Sort();
	}
	
	public bool AtTarget() {
		return Vector3.Distance(rb.position, target) <= 0.00001f;
	}
	
	public float DistanceFromTarget() {
		return Vector3.Distance(rb.position, target);
	}
	
	public void Slew() {
		var v = rb.velocity;
		var desired = rb.rotation * new Vector3(0, 0, v.magnitude);
		// Velocity moves 90% of the way toward the same speed along the heading. For example,
		// moving sideways at 10 with the heading forward becomes (1, 0, 9).
		var desired_v = Vector3.Lerp(v, desired, 0.9f);
		rb.velocity = desired_v;
	}

	/// <summary>
	/// The return type is IEnumerator but the body has no yield, so the whole simulation runs
	/// synchronously when called and the result is just null.
	/// </summary>
	public IEnumerator EvaluateIndividual(object index, bool draw) {
		var individual = (SteeringIndividual)population[(int)index];
		float time = 0;
		Init();
		
		int iInst = 0;
		Boo.Lang.List instructions = individual.instructions;
		
		var positions = new Boo.Lang.List();
		positions.Add(rb.position);
		
		float closest = float.PositiveInfinity;
		float closest_v = float.PositiveInfinity;
		
		int steps = maxSteps;
		
		force = 0;
		torque = 0;
		
		for(int i = 0; i < maxSteps; i++) {
			// Only the instruction at iInst is tested, in list order, and at most one fires per
			// step. A later entry with an earlier time waits for the ones before it.
			if(iInst < instructions.Count) { // if iInst < individual.instructions.Count
				SteerInstruction s = (SteerInstruction)(instructions[iInst]);
				if(s.time <= time) {
					DoSteerInstruction(s);
					iInst++;
				}
			}
			
			Drive();
			
			time += Time.fixedDeltaTime;
			
			Slew();
			
			rb.Step(Time.fixedDeltaTime);
			
			// collect for display
			positions.Add(rb.position);
			
			
			var new_dist = DistanceFromTarget();
			
			// Score
			if(new_dist < closest) {
				closest = new_dist;
				// Velocity mismatch against (-10, 0, 0), recorded only when a new closest point is
				// reached.
				closest_v = (rb.velocity - (-Vector3.right * 10)).magnitude;
				
				if((closest < 0.01f) && (closest_v < 0.01)) {
					break;
				}
			}
			
			// This is set after the break, so an early stop keeps the previous step's index.
			// Without an early stop it ends at maxSteps-1, which is 499.
			steps = i;
		}
		
		// For example, closest 2 and mismatch 5 with no early stop give 2 + 5 + 499 = 506.
		individual.score = closest + closest_v + steps;
		
		// Draw paths for comparison
		if(draw) DrawPath(positions);
		
		return null;
	}
	
	public void Drive() {
		// Torque and force persist between instructions and are clamped here on every step.
		rb.AddTorque(new Vector3(0, Mathf.Clamp(torque, (float)-maxTorque, (float)maxTorque), 0));
		rb.AddForce(rb.rotation * Vector3.forward * Mathf.Clamp(force, (float)-maxForce, (float)maxForce));
	}

	public void DoSteerInstruction(SteerInstruction instruction) {
		switch(instruction.type) {
			case eSteerInstructionType.torque: {torque = instruction.force;} break;
			case eSteerInstructionType.accelerate: {force = instruction.force;} break;
		}
	}
	
	public int FindBestScorer() {
		int iBestScorer = 0;
		var bestScore = float.PositiveInfinity;
		
		for(int i = 0; i < population.Count; i++) {
		
			// The fitness function
			SteeringIndividual sti = (SteeringIndividual)population[i];
			if(sti.score < bestScore) {
				bestScore = sti.score;
				iBestScorer = i;
			}	
		}
		
		
		return iBestScorer;
	}
	
	
	public int FindWorstScorer() {
		int iBestScorer = 0;
		// The search starts at 0, so index 0 is returned when no score is positive; ties keep the
		// first index.
		double bestScore = 0;
		
		
		
		for(int i = 0; i < population.Count; i++) {
		
			// The fitness function
			SteeringIndividual sti = (SteeringIndividual)population[i];
			if(sti.score > bestScore) {
				bestScore = sti.score;
				iBestScorer = i;
			}	
		}
		
		
		return iBestScorer;
	}
	
	public void CopyInstruction(SteerInstruction src, SteerInstruction dst) {
		dst.Copy(src);
	}
	
	public void TryImprove(int best, int worst) {

		SteeringIndividual bestIndivid = (SteeringIndividual)population[best];
		SteeringIndividual worstIndivid = (SteeringIndividual)population[worst];
		for(int i = 0; i < maxIndividualLength; i++) {
			// The copy is applied before the mutation, so a mutation can alter a gene that was
			// just grafted.
			if(UnityEngine.Random.value <= GeneGraftCoeff) {
				CopyInstruction((SteerInstruction)bestIndivid.instructions[i], (SteerInstruction)worstIndivid.instructions[i]);
			}
			if(UnityEngine.Random.value <= MutationCoeff) {
				MutateInstruction((SteerInstruction)worstIndivid.instructions[i]);
			}
		}
	}
	
	public void MutateInstruction(SteerInstruction instruction) {
		// The int overload excludes 3, so exactly one of type, time or force is redrawn.
		var selector = UnityEngine.Random.Range(0, 3);
		if(selector == 0) {
			var values = Enum.GetValues(typeof(eSteerInstructionType));
			instruction.type = (eSteerInstructionType)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		}
		
		// Times span the whole run: 0.02 s steps times 500 gives 0 to 10 s.
		if(selector == 1) instruction.time = UnityEngine.Random.value * Time.fixedDeltaTime * maxSteps;
		// Unlike a new instruction, a mutated force spans the full ±maxForce.
		if(selector == 2) instruction.force = (float)((UnityEngine.Random.value-0.5)*2*maxForce);
	}
	
	public SteerInstruction RandomSteerInstruction() {
		SteerInstruction result = new SteerInstruction();
		
		var values = Enum.GetValues(typeof(eSteerInstructionType));
        result.type = (eSteerInstructionType)values.GetValue(
        	UnityEngine.Random.Range(0, 
        	values.Length));
		
        		
        // New forces span only ±maxForce/2, which is ±20 with maxForce 40.
        result.force = (float)((UnityEngine.Random.value-0.5) * maxForce);
		result.time = UnityEngine.Random.value * Time.fixedDeltaTime * maxSteps;
		
		return result;	
	}

    public IEnumerator EvaluatePopulation() {
    	
		target = new Vector3(25, 0, 30);
		for(int i = 0; i < population.Count; i++) {
			// The returned value is discarded, because the call itself runs the full simulation
			// and draw.
			EvaluateIndividual(i, true);
			yield return null;
		}
		
	    for(;;) {
			int ib = FindBestScorer();
			int iw = FindWorstScorer();
			// Range excludes its upper bound, so the offset is 0 to Count-2 and im may equal iw.
			// The donor passed to TryImprove is this random individual, not ib.
			int im = (iw + UnityEngine.Random.Range(0, population.Count-1)) % population.Count;
			TryImprove(im, iw);		
			EvaluateIndividual(iw, true);		
			
			yield return null;
				  	
			// Re-running the best redraws its path after the worst's and refreshes its score from
			// a newly built body.
			EvaluateIndividual(ib, true);			
		    yield return null;
		    
		    yield return null;
		    
	   	}
		
	}
	
	
	public void DrawPath(Boo.Lang.List positions) {
		// pr must carry a PathMesher, which receives the positions and an empty list.
		var pm = (PathMesher)(pr.GetComponent(typeof(PathMesher)));
		pm.ChangeMesh(positions, new Boo.Lang.List());
	}
	
	public void Init() {
		this.rb = new BRigidBody(gameObject);
	}

	public void DrawCircle(Vector3 p, float r, Color c) {
		bool start = false;
		Vector3 prevP = new Vector3();
		// One point is placed per degree on the XZ plane around p. Lines join consecutive points,
		// giving 359 segments.
		for(int d = 0; d < 360; d++) {
			var x = Mathf.Sin(Mathf.PI / 180 * d) * r;
			var y = Mathf.Cos(Mathf.PI / 180 * d) * r;
			
			var point = new Vector3(x, 0, y) + p;
			
			if(start) Debug.DrawLine(point, prevP, c);
			prevP = point;
			start = true;
		}
	}
}
