/*
 * Evolves a population of Cartesian genetic programs that steer this rigidbody toward a random
 * target. Each Phenotype drives the body for a fixed window of physics steps and is scored by its
 * final squared distance to the target. After every individual has run, the best one is kept and
 * every other slot is overwritten by a mutated copy of it. FixedUpdate is the state machine that
 * sequences this, GetValues feeds the programs, and UseOutput turns their result into force.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang;

[Serializable()]
public class Recind_AutoSteer : MonoBehaviour {

	public delegate float optionalOperation (float x, float y);

	/// <summary>
	/// Wraps a two-float delegate as an ICallable so Phenotype.Execute can call it with an object
	/// array; Call unboxes the first two arguments as float.
	/// </summary>
	protected class Operation : ICallable {
		protected optionalOperation op;
		public Operation(optionalOperation _op) {
			op = _op;
		}
		public object Call(object[] args) {
			return op((float)args[0], (float)args[1]);
		}
	}
	 
	protected ICallable[]  functionSet;
	protected List         pop;
	protected int          individualIndex;
	protected double       evalTime;
	protected double       maxTime;
	protected bool         start;
	protected int          currentGeneration;
	protected Vector3      target;
	 
	public Recind_AutoSteer() {
		functionSet = new ICallable[]{
				new Operation(Add),
				new Operation(Sub),
				new Operation(Mul),
				new Operation(Nop)
				};
		pop = new List();
		// Each individual is evaluated for 2 seconds of simulated time, counted in fixedDeltaTime
		// steps.
		maxTime = 2.0;
	}
	 
	public void Start() {
		// Builds ten individuals of 10 columns by 6 rows. Phenotype takes its input count from the
		// row count, so the 6 rows match the six values GetValues returns.
		this.GeneratePop(10, 10, 6, this.functionSet);
		this.ChooseTarget();
		Time.timeScale = 10;
	}
	public void Update() {}
	public void OnDrawGizmos() {
		Gizmos.DrawSphere(target, 1);
	}

	//Operations - a pretty bare-bones CGP. Adding additional node types could be done here.
	public float Add(float x, float y) {
		return x+y;
	}
	public float Sub(float x, float y) {
		return x-y;
	}
	public float Mul(float x, float y) {
		return x*y;
	}
	public float Div(float x, float y) {
		return (y!=0) ? x/y : float.PositiveInfinity;
	}
	public float Nop(float x, float y) {
		return x;
	}

	//Functions
	public void GeneratePop(int S, int W, int H, ICallable[] mf) {
		for(int i=0; i < S; i++) {
			pop.Add(new Phenotype(W, H, mf, 4));
		}
	}

	public void ScoreIndividual() {
		Vector3 distance = target - transform.position;
		Phenotype currentInd = this.Pop(individualIndex);
		currentInd.score = distance.sqrMagnitude;
	}
	public Phenotype Pop(int i) {
		return (Phenotype)pop[i];
	}

	public float[] GetValues() {
		Vector3 distance = target - transform.position;
		float rotY = rigidbody.rotation.eulerAngles.y;
		float rotYvel = rigidbody.angularVelocity.y;
		
		Vector3 vel = rigidbody.velocity;
		float x = vel.x;
		float z = vel.z;
		return new float[]{distance.x, distance.z, rotY, rotYvel, x, z};
	}
	public void ResetPosition() {
		transform.position = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	public void ChooseTarget() {
		// Random.value lies in [0,1], so the radius lies in [10,110]; for example, 0.4 gives 50.
		double radius = (UnityEngine.Random.value + 0.1) * 100;
		double angle = UnityEngine.Random.value * Mathf.PI * 2;
		
		double x = Mathf.Sin((float)angle)*radius;
		double z = Mathf.Cos((float)angle)*radius;
		target = new Vector3((float)x, 0, (float)z);
	}
	public void UseOutput(Phenotype p) {
		float[] outValues = p.GetOutput();
		Vector3 F = new Vector3(outValues[2], 0, outValues[3]);
		// Force is applied only when its squared magnitude is at most 10: outputs 2 and 3 of (3,1)
		// give 10 and are applied, while (3,2) gives 13 and is dropped.
		if(F.sqrMagnitude <= 10) {
			rigidbody.AddForce(F);
		}
	}
	public void FixedUpdate() {
		if(individualIndex < pop.Count) {
			// start marks the step after a window has ended, where the timer is reset and the next
			// individual begins. Scoring runs before this increment, so the score lands on the
			// individual that just ran.
			if(start) {
				evalTime = 0;
				start = false;
				individualIndex += 1;
			}
			else {
				if(evalTime < maxTime) {
					this.Pop(individualIndex).LoadInput(this.GetValues());
					MonoBehaviour.print("Do stuff");
					Pop(individualIndex).Execute();
					this.UseOutput(this.Pop(individualIndex));
					evalTime += Time.fixedDeltaTime;
				}
				else {
					start = true;
					this.ScoreIndividual();
					this.ResetPosition();
				}
			}
		}
		else {
			// The lowest score wins. On a tie, the individual with the smaller generation is kept,
			// so an unchanged parent beats an equal-scoring copy.
			Phenotype bestPhenotype = this.Pop(0);
			float bestScore = bestPhenotype.score;

			foreach(Phenotype ps in pop) {
				if(ps.score < bestScore) {
					bestScore = ps.score;
					bestPhenotype = ps;
				}
				else {
					if(ps.score == bestScore) {
						if(ps.generation < bestPhenotype.generation) {
							bestPhenotype = ps;
						}
					}
				}
			}

			// Copy increments generation, so each replaced slot holds the best genes one
			// generation later, which are then mutated.
			for(int i = 0; i < pop.Count; i++) {
				if(this.Pop(i) != bestPhenotype) {
					pop[i] = bestPhenotype.Copy();
					this.Pop(i).Mutate();
				}
			}
			individualIndex = 0;
		}
	}
}
