/*
 * Evolves a population of small feed-forward networks that steer a simulated rigid body toward a
 * random point on the XZ plane. RBMUpdate builds 100 networks of two layers, 5 then 4 neurons, all
 * fed by the same five input devices. It then loops forever: each network drives the body for 200
 * steps from a fresh Init, is scored by squared distance to the target, and has its path sent to
 * the PathMesher on pr. After each generation the lowest scorer is imprinted, with perturbation,
 * onto one other network. The body rb and the path lists are shared and reset per run.
 */
using Boo.Lang;
using System;

[Serializable()]
public class Neurons : UnityEngine.MonoBehaviour {

	protected Boo.Lang.List rbms = new Boo.Lang.List();
	
	protected BRigidBody rb;
	
	protected UnityEngine.Transform pr;
	
	protected Boo.Lang.List pathPositions = new Boo.Lang.List();
	
	protected Boo.Lang.List pathVelocities = new Boo.Lang.List();
	
	protected Boo.Lang.List RBMS = new Boo.Lang.List();
	
	public UnityEngine.Transform pathRenderer;
	
	/// <summary>
	/// Each layer's neurons take the whole previous layer as inputs, and the first layer takes
	/// _inputs. The result holds one NeuroInput[] per arc entry, in order, so {5,4} gives a
	/// 5-neuron layer feeding a 4-neuron output layer.
	/// </summary>
	public Boo.Lang.List BuildRBM( NeuroInput[] _inputs, int[] arc ) {
		Boo.Lang.List rbm = new Boo.Lang.List();
		
		NeuroInput[] inputs = _inputs;
		for (int i = 0; i < arc.Length; ++i) {
			int s = arc[i];
			NeuroInput[] neurons = new NeuroInput[s];
			for (int j = 0; j < s; j++) {
				neurons[j] = new Neuron(inputs);
			}
			rbm.Add(neurons);
			inputs = neurons;
		}
		
		return rbm;
	}
	
	/// <summary>
	/// Pairs layers and neurons by index, so dest must have at least src's shape. Each dest neuron
	/// copies its source and is then perturbed, giving a mutated copy.
	/// </summary>
	public void ImprintRBM( Boo.Lang.List src, Boo.Lang.List dest ) {
		for (int i = 0; i < src.Count; i++) {
			NeuroInput[] fSrc = src[i] as NeuroInput[];
			NeuroInput[] fDest = dest[i] as NeuroInput[];
			for (int j = 0; j < fSrc.Length; j++) {
				Neuron n = fSrc[j] as Neuron;
				Neuron nD = fDest[j] as Neuron;
				nD.Imprint(n);
				nD.Perterb();
			}
		}
	}
	
	/// <summary>
	/// Layers run in list order, so each layer reads outputs the previous layer has just updated
	/// this step.
	/// </summary>
	public void ExecuteRBM( Boo.Lang.List network ) {
		foreach (object layer in network) {
			NeuroInput[] layers = (NeuroInput[])layer;
			for (int i = 0; i < layers.Length; i++) {
				((Neuron)layers[i]).Collect();
				((Neuron)layers[i]).Sum();
			}
		}
	}
	
	public void PerterbRBM( Boo.Lang.List network ) {
		// Integer Random.Range excludes its maximum, so j and k are always valid indices for a
		// non-empty network.
		int j = UnityEngine.Random.Range(0, network.Count);
		
		int k = UnityEngine.Random.Range(0, Boo.Lang.Runtime.RuntimeServices.Len(network[j]));
		
		NeuroInput[] layers = (NeuroInput[])network[j];
		((Neuron)layers[k]).Perterb();
	}
	
	public void Start() {
		NeuroInput[] inputs = null;
		
		for (int round = 0; round < 3; round++) {
			inputs = new NeuroInput[10];
			for (int i = 0; i < inputs.Length; i++) {
				inputs[i] = new NeuroInput();
			}
		}
		
		for (int i = 0; i < 10; i++) {
			Neuron n = new Neuron(inputs);
			n.Collect();
			n.Sum();
			n.Output();
			n.Perterb();
		}
	
		NeuroInput[] arr = new NeuroInput[10];
		for (int i = 0; i < arr.Length; i++) {
			arr[i] = new NeuroInput();
		}
		
		// rb must exist before the coroutine starts, because Init uses it. StartCoroutine runs the
		// body up to its first yield, so the first generation is evaluated inside Start.
		rb = new BRigidBody(this.gameObject);
		StartCoroutine(this.RBMUpdate());
	}
	
	public void Init() {
		pathPositions = new Boo.Lang.List();
		pathVelocities = new Boo.Lang.List();
		rb.Init(this.gameObject);
		pathPositions.Add(rb.position);
		pathVelocities.Add(rb.velocity);
	}
	
	public System.Collections.IEnumerator RBMUpdate() {
		if (pr == null) {
			pr = (UnityEngine.Transform)UnityEngine.Object.Instantiate(pathRenderer, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
		}
		int lastWinner = -1;
		NeuroInput[] inputs = new NeuroInput[5];
		for (int i = 0; i < inputs.Length; i++) {
			inputs[i] = new NeuroInputDevice();
		}
		
		for (int i = 0; i < 100; i++) {
			RBMS.Add(BuildRBM(inputs, new int[] {
				5,
				4
			}));
		}
		
		// Random.value lies in [0,1], so the target sits 10 to 110 units from the origin, at a
		// random heading.
		double r = (UnityEngine.Random.value + 0.1) * 100;
		float angle = UnityEngine.Random.value * UnityEngine.Mathf.PI * 2;
		UnityEngine.Vector3 target = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle), 0, UnityEngine.Mathf.Cos(angle)) * (float)r;
		
		for (; ; ) {
			// A new array each generation, so the += below starts from zero.
			float[] scores = new float[RBMS.Count];
			int scoresIter = 0;
			foreach (object entry in RBMS) {
				Boo.Lang.List rbm = (Boo.Lang.List)entry;
				this.Init();
				pathPositions = new Boo.Lang.List();
				int initStep = 0;
				while (initStep < 200) {
					++initStep;
					((NeuroInputDevice)inputs[0]).output = rb.velocity.x;
					((NeuroInputDevice)inputs[1]).output = rb.velocity.z;
					UnityEngine.Vector3 d = target - rb.position;
					((NeuroInputDevice)inputs[2]).output = d.x;
					((NeuroInputDevice)inputs[3]).output = d.z;
					((NeuroInputDevice)inputs[4]).output = d.magnitude;
					ExecuteRBM(rbm);
					NeuroInput[] sinks = rbm[rbm.Count - 1] as NeuroInput[];
					// Paired outputs give signed controls: torque is sink1 minus sink0 and thrust
					// is sink3 minus sink2, so the last layer needs at least 4 neurons.
					float trq = -((Neuron)sinks[0]).Output();
					trq += ((Neuron)sinks[1]).Output();
					float Acc = -((Neuron)sinks[2]).Output();
					Acc += ((Neuron)sinks[3]).Output();
					// Thrust is clamped to ±10 and then scaled by 10, so at most 100 along the
					// body's facing.
					rb.AddForce(rb.rotation * new UnityEngine.Vector3(0, 0, UnityEngine.Mathf.Clamp(Acc, -10f, 10f)) * 10f);
					rb.AddTorque(new UnityEngine.Vector3(0, UnityEngine.Mathf.Clamp(trq, -100f, 100f), 0));
					// Sideways drift is removed by pointing velocity along the facing, with speed
					// capped at 10.
					rb.velocity = rb.rotation * new UnityEngine.Vector3(0, 0, UnityEngine.Mathf.Clamp(rb.velocity.magnitude, 0f, 10f));
					rb.Step(UnityEngine.Time.fixedDeltaTime);
					pathPositions.Add(rb.position);
				}
				DrawCircle(target, 1f, UnityEngine.Color.red);
				PathMesher pm = (PathMesher)pr.GetComponent(typeof(PathMesher));
				pm.ChangeMesh(pathPositions, new Boo.Lang.List());
				// Lower is better, since this is the squared distance from the target after the
				// final step.
				scores[scoresIter] += (rb.position - target).sqrMagnitude;
				scoresIter++;
			}
			
			// One frame per generation: all 100 networks × 200 steps run before each yield.
			yield return null;
			
			// Picks the lowest score. A candidate wins if it is not above the current best, so a
			// tie replaces the earlier index, including the previous winner. On the first pass the
			// index -1 normalizes to the last element.
			int lastWin = lastWinner;
			for (int i = 0; i < scores.Length; i++) {
				if (lastWin != -1) {
					if (i == lastWinner) {
						continue;
					}
					if (scores[i] > scores[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(scores, lastWinner)]) {
						continue;
					}
					if (scores[i] > scores[lastWin]) {
						continue;
					}
				}
				lastWin = i;
			}
			
			lastWinner = lastWin;
			Boo.Lang.List lw = (Boo.Lang.List)RBMS[lastWinner];
			// The offset runs from 0 to Count-2 and wraps, for example winner 97 with offset 5
			// gives (5+97)%100 = 2.
			int other = (UnityEngine.Random.Range(0, RBMS.Count - 1) + lastWinner) % RBMS.Count;
			Boo.Lang.List il = (Boo.Lang.List)RBMS[other];
			ImprintRBM(lw, il);
		}
	}
	
	public void Update() {
	}
	
	/// <summary>
	/// Joins 360 points one degree apart with debug lines, which are visible in the Scene view for
	/// one frame.
	/// </summary>
	public void DrawCircle( UnityEngine.Vector3 p, float r, UnityEngine.Color c ) {
		bool first = false;
		
		UnityEngine.Vector3 last = default(UnityEngine.Vector3);
		for (int i = 0; i < 360; i++) {
			float tx = UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * i) * r;
			float tz = UnityEngine.Mathf.Cos(UnityEngine.Mathf.Deg2Rad * i) * r;
			UnityEngine.Vector3 p_ = new UnityEngine.Vector3(tx, 0, tz) + p;
			if (first) {
				UnityEngine.Debug.DrawLine(p_, last, c);
			}
			last = p_;
			first = true;
		}
	}
}
