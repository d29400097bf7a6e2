/*
 * Registry of targets grouped by category name, reached through the static Instance. Awake seeds
 * the Missile, Ship and Asteroid lists, and Start scatters 50 asteroid groups from the first model
 * when models is not empty. AddTarget hooks a DestroyNote onto each target so that a destroyed
 * object drops out of its category list. GetTargets hands out the stored list itself, so callers
 * see later additions and removals.
 */
using UnityEngine;
using Boo.Lang;

public class Targets : MonoBehaviour{
	public Transform[] models;
	public Hash targets = new Hash();
	
	[System.NonSerialized]
	protected static Targets me;
	protected Hash owners = new Hash();
	public void Awake () {
		
		me = this;
		targets["Missile"] = new List();
		targets["Ship"] = new List();
		targets["Asteroid"] = new List();
	}
	
	public void Start () {
		if (models.Length > 0) 
		for (int i = 0; i < 50; i++) {
			
			
			
			Transform trans = Transform.Instantiate(models[0], new Vector3(1000, 1000, 1000), Quaternion.identity) as Transform;
			
			// Pitch and roll stay within 15 degrees either way, yaw is any angle, and length is
			// 0.5 to 1, so after scaling by 60 each group lands 30 to 60 units from the world
			// origin.
			Quaternion rot = Quaternion.Euler((Random.value-0.5f)*30, Random.value * 360, (Random.value-0.5f)*30);
			Vector3 dir = new Vector3(0, 0, 0.5f + Random.value * 0.5f);
			Vector3 pos = rot * dir;
			
			trans.position = pos * 60;
			
			// Scale factor between 1 and 2.
			float f = 2*(Random.value*0.5f+0.5f);
			trans.localScale *= 1 * f;
			
			
			trans.rotation = Quaternion.Euler(Random.value * 360, Random.value * 360, Random.value*360);
			
			
			// The spawned children become the asteroids, reparented under this object from a copy of
			// the child list; the emptied spawn root is destroyed afterwards.
			foreach (Transform child in new List(trans.transform)) {
				child.parent = transform;	
				child.gameObject.AddComponent(typeof(DemoTarget));
				child.gameObject.AddComponent(typeof(Rigidbody));
				child.gameObject.rigidbody.useGravity = false;
				child.gameObject.rigidbody.mass = 10;
				child.gameObject.rigidbody.AddTorque(Random.insideUnitCircle*10);
				AddTarget("Asteroid", child, null);
			}
			Destroy(trans.gameObject);
		}	
	}
	
	public void RemoveTarget(
		string category, 
		UnityEngine.Transform target) {
		(targets[category] as List).Remove(target);
		
	}
	
	public void AddTarget(
		string category, 
		UnityEngine.Transform target,
		ICallable ip) {
		
		if (
			!targets.ContainsKey(category)
			) {
			targets[category] = new List();
		}
		
		
		// One DestroyNote is reused per object, and every AddTarget call adds another handler, so
		// a target added to two categories leaves both lists when destroyed.
		DestroyNote d = (target.gameObject.GetComponent(typeof(DestroyNote)) 
		as DestroyNote);
		
		if (d == null) {
			d = target.gameObject.AddComponent(typeof(DestroyNote))
			as DestroyNote;
		}

		d.odEvent += () => {
			(this.targets[category] as List).Remove(target);
		};
		// When given, ip is called with the destroyed target after the list removal handler has
		// run.
		if (ip != null)
		d.odEvent += () => {
			print("Remove Target");
			ip.Call(new object[] { target });
		};
		
		fTargets(category).Add(target);
	}
	
	public List GetTargets(string category) {
		return fTargets(category);
	}
	
	public void Update () {
	
	}
	
	private List fTargets(object key) {
		return (targets[key] as List);
	}
	

	
	public static Targets Instance () {
		return me;
	}
	
	public void SetOwner(string owner, string category) {
		owners[owner] = category;
		
	}
	
	public object Owner(string category) {
		return owners[category];
	}
}
