/*
 * Animates a beam as up to 100 points launched from this object along its forward direction and
 * fed to a Beam mesh every frame.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class LaserPoint		 {
	protected Vector3 vel;
	public Vector3 pos;
	public float range;
	
	/// <summary>
	/// Each point moves 0.3 units of the forward vector per Update, and range adds up that
	/// distance.
	/// </summary>
	public LaserPoint(Vector3 position, Vector3 forward){
		vel	 = forward*.3f;
		pos	 = position;
	}
	
	public void Update(){
		pos	 += vel;
		range	 += .3f;
	}
}

[System.Serializable]
public class Laser		 : MonoBehaviour {
	protected List laserPoints = new List();
	protected int laserStart	 = 0;
	
	public void Start(){
	}

	public void Update(){
		var e	 = GetComponent(typeof(Beam)) as Beam;
		// A new point is launched once the newest one has travelled more than 1.5 units, which is
		// every fifth frame.
		if (laserPoints.Count==0 || ((laserPoints[laserPoints.Count-1] as LaserPoint).range > 1.5))
			if (laserPoints.Count < 100)
				laserPoints.Add(new LaserPoint(transform.position, transform.forward));
		if ((laserPoints[laserStart] as LaserPoint).range> 5)
			laserStart	 += 1;
		if (laserStart >= laserPoints.Count)
			laserStart	 = 0;
		// Walks the list once as a ring starting at laserStart, so with 3 points and laserStart 1
		// the order is 1, 2, 0. The first flag lets the loop pass laserStart the first time.
		var n	 = laserStart;
		var first	 = true;
		var positions	 = new List();
		for(;;){
			if (n == laserStart){
				if(first)
					first	 = false;
				else {
					break;
				}
			}
			positions.Add((laserPoints[n] as LaserPoint).pos);
			n	 += 1;
			if (n >= laserPoints.Count)
				n	 = 0;
		}
		foreach(LaserPoint i in  laserPoints){
			i.Update();
		}
		e.ChangeMesh(positions);
	}
}
