/*
 * Computes a weighted sum of its inputs plus a bias, clipped at zero. Collect must run before Sum
 * to load current input values, and Output returns the last sum, so neurons can feed other
 * neurons. Perterb re-randomizes weights and Imprint copies them from another neuron of equal
 * size.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Neuron : NeuroInput
{
    protected float[] weights;
    protected int bandwidth;
    protected NeuroInput[] inputs;
    protected float[] data;
    protected float output;


    public Neuron(NeuroInput[] _inputs)
    {
        weights = new float[_inputs.Length + 1];
        data = new float[_inputs.Length + 1];
        // Slot 0 stays 1 as the bias input; weights start in [-1.5, 1.5).
        data[0] = 1;
        	for(int i=0; i<weights.Length; i++)
            weights[i] = (float)((UnityEngine.Random.value - 0.5) * 3);
        inputs = _inputs;
            bandwidth = _inputs.Length + 1;
    }


    public void Collect()
    {
        for(int i=0; i<bandwidth-1; i++)
            data[i+1] = inputs[i].Output();
    }

    public void Perterb()
    {
        // The loop test runs before each reset, so with 90% chance nothing changes, and each
        // further reset has another 10% chance.
        for(int i=UnityEngine.Random.Range(0, weights.Length); UnityEngine.Random.value < 0.1; i=UnityEngine.Random.Range(0, weights.Length))
            weights[i] = (float)((UnityEngine.Random.value - 0.5) * 3);
    }

    public void Imprint(Neuron src)
    {
        for(int i=0; i!=weights.Length; i+=1 )
            weights[i] = src.weights[i];
    }

    public void Sum()
    {
        float total = 0;
        for(int i=0; i < bandwidth; i++)
            total = total + (weights[i] * data[i]);
        output = Mathf.Max(0, total);
    }
    
    public override float Output()
    {
        return output;
    }
     
}
