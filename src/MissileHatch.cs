using System;
using UnityEngine;

[System.Serializable]
public class MissileHatch : MonoBehaviour {
    public MissileHatch()
    {
    }

    // Use this for initialization
    public void Start () {
        // Tells the ancestors that have a RegisterHatch method about this hatch.
        gameObject.SendMessageUpwards("RegisterHatch", transform);
	}
	
	// Update is called once per frame
	public void Update () {
	
	}

    public  void Open()
    {
        // Swings the hatch 90 degrees about its own right axis; every call turns it by a further
        // 90.
        transform.RotateAround(transform.position, transform.right, 90);
    }
}
