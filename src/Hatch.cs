/*
 * Swings a hatch between two rolls about z by moving doorPos between -1 and 1 in a coroutine.
 * HatchToggle flips the goal and restarts the motion from rest at the current position. The
 * hinging flag keeps a second Move from starting, and the running one picks up the new endPoint
 * and startPos.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Hatch		 : MonoBehaviour {
	protected bool open	 = false;
	protected Quaternion targetRotation	 = Quaternion.Euler(0, 0, 90*-1); // Eulers get weird. (>90 becomes negative)
	protected bool hinging	 = false;
	/// <summary>
	/// -1 (shut) maps to openRotation, the rest pose, and 1 (open) to closedRotation, the roll that
	/// targetRotation names, through the Slerp below.
	/// </summary>
	protected float doorPos	 = -1; // [-1,1]
	protected float endPoint;
	protected float startPos;
	
	public float duration	 = 1*4;
	protected Quaternion openRotation	 = Quaternion.Euler(0, 0, 0);
	protected Quaternion closedRotation = 	 Quaternion.Euler(0, 0, 90*-1);
	
	protected float doorSpeed;
	
	public void Start(){
	}
	
	public void Update(){
	}
	
	public void HatchToggle(){
		open	 = !open;
		endPoint	 = -1;
		if (open)
			endPoint	 = 1;
		startPos	 = doorPos;
		doorSpeed	 = 0;
		if(!hinging){
			hinging	 = true;
			StartCoroutine(Move());
		}
	}
	
	/// <summary>
	/// Accelerates at 10 units per scaled second only while within 0.3 of where this swing started,
	/// then coasts at that speed. Time is scaled by duration, so with duration 4 each frame
	/// advances ts = deltaTime/4. The loop stops within 0.01 of endPoint, and the clamp keeps
	/// doorPos inside [-1,1].
	/// </summary>
	public IEnumerator Move(){
		while (Mathf.Abs(endPoint - doorPos)> 0.01){
			var ts	 = Time.deltaTime/duration;
			var accDist	 = 0.3;
			var acceleration	 = 0.0;
			if(Mathf.Abs(doorPos - startPos) < accDist)
				acceleration	 = 10*endPoint;
			doorSpeed	 = (float)(doorSpeed + acceleration * ts);
			doorPos	 += doorSpeed*ts;
			doorPos = Mathf.Clamp(doorPos, -1, 1);
			transform.localRotation = Quaternion.Slerp(openRotation, closedRotation, (float)(doorPos*.5+.5));
			yield return null;
		}
		doorSpeed	 = 0;
		hinging	 = false;
	}
}
