using UnityEngine;
using System;

[Serializable]
public class Info : MonoBehaviour {
    /// <summary>
    /// No state or behaviour of its own.
    /// </summary>
    public Info()
    {

    }

	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
