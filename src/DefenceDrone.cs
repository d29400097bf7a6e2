/*
 * Each frame copies the radius of the child DragRing onto every child named DroneBody. Those
 * children are found once, by name, in Start.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class DefenceDrone : MonoBehaviour
{
	
	protected DragRing dr;
	protected List db;
	
	public DefenceDrone ()
	{
		db = new List();
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Iterating a Transform yields only its direct children.
		foreach (object o in transform)
		{
			Transform t = (Transform)o;
			
			if (t.name == "DragRing")
				dr = (DragRing)t.GetComponent(typeof(DragRing));
			if (t.name == "DroneBody")
				db.Add((DroneBody)t.GetComponent(typeof(DroneBody)));
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{
		foreach (DroneBody b in db)
		{
			b.radius = dr.radius;
		}
	}
}
