using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class CounterMissileLaunchTube : MonoBehaviour
{
	
	public string category;
	public double range;
	public Transform counterMissilePrototype;
	/// <summary>
	/// Assigned but not read in this class.
	/// </summary>
	protected List positions;
	
	public CounterMissileLaunchTube () : base ()
	{
		range = 30;
		positions = new List();
	}
	
	// Use this for initialization
	public void Start (){
		// Sensing starts one second after spawning.
		Invoke("StartSensing", 1);
	}
	
	// Update is called once per frame
	public void Update (){
		Debug.DrawRay(transform.position, transform.forward * 10);
	}
	
	/// <summary>
	/// Scans every frame for missiles aimed at this tube's category; stops after one shot.
	/// </summary>
	public IEnumerator Sense (){ 
		while (true) {
			//find objects
			List targets = Targets.Instance().GetTargets("Missile");
			
			foreach (Transform  t in targets) {
				//discern type
				Missile m = (Missile)t.GetComponent(typeof(Missile));
				
				foreach (string c in m.targetCategories){
					if (c == category){
						// Check that missle is a) corresponding category,
						//	b) withing range, and c) in front of tube
						if ((Vector3.Distance(t.transform.position, transform.position) <= range) && (Vector3.Dot(t.transform.position - transform.position, transform.forward) > 0.1f)) 
						{
							// hit target with counter missile
							FireCounterMissile(t);
							yield break;
						}
					}
				}
			}
			yield return null;
		}
	}
	
	public void FireCounterMissile(Transform target){
		Debug.Log ("Countermissile fired");
		Transform c = (Transform)Instantiate(counterMissilePrototype, transform.position, transform.rotation);
		Missile cm = (Missile)c.GetComponent(typeof(Missile));
		cm.demoTarget = target;
		
		// Four-second reload before sensing resumes with a new coroutine.
		Invoke("StartSensing", 4);
	}
	
	public void StartSensing ()
	{
		StartCoroutine(Sense());
	}
}
