using UnityEngine;
using System;

[Serializable]
public class FlowSteer : MonoBehaviour {

    /// <summary>
    /// No state or behaviour of its own.
    /// </summary>
    public FlowSteer()
    {
    }

	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
