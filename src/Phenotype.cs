using UnityEngine;
using System;
using Boo.Lang;

[Serializable()]
public class Phenotype {

	protected bool[] ToEvaluate;
	protected float[] NodeOutput;
	protected int[,] Genes;
	protected int[] OutputGene;
	protected ICallable[] functionSet;
	public float score;
	protected int L; //number of Genes, L=W*H
	protected int I; //Number of Inputs defined in the control system, and specific to this instance of a Cartesian Genetic Program
	protected int N; //Number of output Nodes - specific to this instance of a CGP
	public int generation;

	public Phenotype() {
		// Constructor for setting up the Cartesian Genetic Program representation
		generation = 0;
	}
	public Phenotype(int W, int H, ICallable [] _fs, int _N) {
		//W = width of gene array
		//H = height (rows) of gene array - this allows multiple rows in the phenotype
		//_fs = functions set
		//_N = number of output nodes
		Generate(W, H, _fs, _N);
		generation = 0;
		score = 0;
	}
	public void Generate(int W, int H, ICallable [] _fs, int _N) {
		functionSet = _fs;
		int F = _fs.Length;
		// The number of rows doubles as the input count, so a grid with H rows expects H input
		// values.
		I = H;
		L = W * H;

		N = _N;

		int t;
		int node;
		Genes = (int[,])Builtins.matrix(typeof(int), L, 3); //one row per node: function, first input, second input
		for(int w = 0; w < W; w++) {
			for(int h = 0; h < H; h++) {
				node = w * H + h;
				Genes[node, 0] = UnityEngine.Random.Range(0, F);
				// Nodes in column w may only read the inputs and earlier columns, which keeps the
				// graph acyclic. Example: H=6, w=2 gives t=18, so inputs come from slots 0..17.
				t = w * H + H;
				Genes[node, 1] = UnityEngine.Random.Range(0, t);
				Genes[node, 2] = UnityEngine.Random.Range(0, t);
			}
		}

		OutputGene = new int[N];
		for(int n = 0; n < N; n++) {
			// Example: L=60, N=4 gives outputs at nodes 56..59, which are the last column when H
			// is 4 or more.
			OutputGene[n] = L - N + n; //for now, the N-output Nodes are the last N locations in the Genes array
		}
		CreateDataCascade(); //This creates the empty arrays and marks the nodes to evaluate
	}

	public void CreateDataCascade() {
		ToEvaluate = new bool[L];
		NodeOutput = new float[L + I];
		IdentifyFlow();
	}
	public float [] GetOutput() {
		float[] outputs = new float[OutputGene.Length];
		for(int i = 0; i < OutputGene.Length; i++) {
			outputs[i] = NodeOutput[OutputGene[i] + I];
		}
		return outputs;
	}
	public void IdentifyFlow() {
		//only nodes that have an output path to the network output matter. Mark to minimize evaluation time.
		for(int i = 0; i < N; i++) {
			ToEvaluate[OutputGene[i]] = true;
		}
		// Walking backwards works because a node's connection index is below its own slot, so
		// every marked node is visited after whatever marked it.
		for(int i = L - 1; i >= 0; i -= 1) {
			if(ToEvaluate[i]) {
				int connectionA = Genes[i, 1];
				int connectionB = Genes[i, 2];
				// Connections are NodeOutput slots that include the input offset; slots below I are
				// inputs, the others mark their node.
				if(connectionA >= I) ToEvaluate[connectionA - I] = true;
				if(connectionB >= I) ToEvaluate[connectionB - I] = true;
			}
		}
	}

	public void LoadInput(float[] inputData) {
		for(int i = 0; i < inputData.Length; i++) {
			NodeOutput[i] = inputData[i];
		}
	}
	public void Execute() { //iterate over only the necessary Nodes in the Genes, taking the previous Nodes' outputs as inputs
		Debug.Log("execute:"+L.ToString());
		Builtins.print("evaluating");
		for(int n = 0; n < L; n++) {
			if(ToEvaluate[n]) {
				int outA = Genes[n, 1];
				int outB = Genes[n, 2];
				// Relies on ToEvaluate order: sources are read from NodeOutput, which has already
				// been filled for lower slots this pass or holds last step's value.
				NodeOutput[n + I] = (float)functionSet[Genes[n, 0]].Call(new object[]{NodeOutput[outA], NodeOutput[outB]});
			}
		}
	}
	public void Mutate() {
		int g;
		int geneNumber;
		// Four point mutations per call; the same gene may be hit more than once.
		for(int i = 0; i < 4; i++) {
			geneNumber = UnityEngine.Random.Range(0, 3);
			g = UnityEngine.Random.Range(0, Genes.GetLength(0));
			if(geneNumber == 0) {
				Genes[g, 0] = UnityEngine.Random.Range(0, functionSet.Length);
			}
			else {
				if(geneNumber == 1) {
					Genes[g, 1] = UnityEngine.Random.Range(0, g + I - g % I);
				}
				if(geneNumber == 2) {
					Genes[g, 2] = UnityEngine.Random.Range(0, g + I - g % I);
				}
			}
			// The cascade is rebuilt after each mutation, so NodeOutput and the evaluation marks
			// are cleared.
			CreateDataCascade();
		}
	}
	public Phenotype Copy() {
		Phenotype copied = new Phenotype();
		// The arrays are duplicated, not shared, so mutating the copy leaves the parent unchanged;
		// the function set is shared.
		copied.ToEvaluate = (bool[])Builtins.array(typeof(Boolean), ToEvaluate);
		copied.NodeOutput = (float[])Builtins.array(typeof(float), NodeOutput);
		copied.Genes = (int[,])Builtins.matrix(typeof(int), Genes.GetLength(0), Genes.GetLength(1));
		for(int row = 0; row < Genes.GetLength(0); row++) {
			for(int col = 0; col < Genes.GetLength(1); col++) {
				copied.Genes[row, col] = Genes[row, col];
			}
		}
		copied.OutputGene = (int[])Builtins.array(typeof(int), OutputGene);
		copied.functionSet = functionSet;
		copied.L = L;
		copied.I = I;
		copied.N = N;
		// Each copy counts one generation further, which the tie-break in selection prefers lower.
		copied.generation = generation + 1;
		return copied;
	}
}
