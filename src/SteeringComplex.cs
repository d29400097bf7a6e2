/*
 * Lets the player click this object to select it, then click on the ground plane to request a path
 * there. Path starts a genetic search on a background thread. The ThreadWait coroutine polls the
 * thread until it ends, then builds the path mesh, hands the positions to PathGui and stores the
 * best waypoints. PhysTick and DoGPWaypoint push the BRigidBody wrapper so that velocity points
 * along the heading and speed and spin stay within their limits.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class SteeringComplex : MonoBehaviour {
	
	protected Plane plane = new Plane(new Vector3(0,1,0), new Vector3(0,0,0));
	protected GeneticPathGenerator gpg;
	public Transform pathRenderer;
	protected Transform pr;
	
	protected Matrix4x4 inertia = Matrix4x4.identity;
	
	
	protected BRigidBody rb;
	
	
	protected bool selected;
	protected GPWaypoint[] physPath;
	
	protected int step;
	
	
	protected Boo.Lang.List avys = new Boo.Lang.List();
	
	
	protected bool unwrit;
	
	
	protected double maxSpeed = 20.0;
	protected double maxAngularVelocity = 10.0;
	


	
	// Use this for initialization
	public void Start () {
		// The diagonal inertia matrix lets a change in angular velocity be turned into torque by a
		// single multiplication.
		inertia[0, 0] = rigidbody.inertiaTensor.x;
		inertia[1, 1] = rigidbody.inertiaTensor.y;
		inertia[2, 2] = rigidbody.inertiaTensor.z;
		inertia[3, 3] = 1.0f;
		
		gpg = new GeneticPathGenerator();
		gpg.CreatePopulation();
		
		// The path renderer is created only once and reused by DrawPath.
		if (pr == null)
			pr = (Transform)Object.Instantiate(pathRenderer, new Vector3(0,0,0), Quaternion.identity);
		
		rb = new BRigidBody(gameObject);
		
	}
	
	public void Path(Vector3 targetDest){
		
		
		gpg.TestStart(gameObject, targetDest);
		StartCoroutine(this.ThreadWait());
		
	}
	
	// Update is called once per frame
	public void Update () {
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		// A hit on this collider selects the object; a click that misses while selected sets a
		// destination.
		if (collider.Raycast(ray, out hit, 10000.0f)){
			if (!selected && Input.GetMouseButtonDown(0))
				selected = true;
		}else if (selected && Input.GetMouseButtonDown(0)){
			float enter = 0.0f;
			
			plane.Raycast(ray, out enter);
        	Vector3 p = ray.GetPoint(enter);
			
			// Clicks made while a search thread is still running are ignored.
			if (gpg.thrd == null || !gpg.thrd.IsAlive)
				Path(p);
		}
		
	}
	
	public void FixedUpdate () {
	}
	
	public System.Collections.IEnumerator ThreadWait() {
		// Execute while the thread is alive
		while(gpg.thrd.IsAlive) {
			yield return null;
		}
		//Now do something with the result.
		DrawPath(gpg.positions);
		(((PathGui)GetComponent(typeof(PathGui)))).positions = gpg.positions;
		physPath = gpg.bestPath;
		step = 0;
	}
	
	
	public void DrawPath(Boo.Lang.List positions){
		////////////// Create Mesh here /////////////
		///    positions has all the path data   ////
		
		PathMesher pm = ((PathMesher)pr.GetComponent(typeof(PathMesher)));
		
		pm.ChangeMesh(positions, new Boo.Lang.List() );
	}
	
	public void PhysTick(){
		// Points the current speed along the facing and caps it. For example, a speed of 30
		// becomes 20 forward, and the force is mass times the difference from the present
		// velocity.
		Vector3 vel = Vector3.ClampMagnitude(rb.rotation * Vector3.forward * rb.velocity.magnitude, (float)maxSpeed);
		Vector3 accel = (vel - rb.velocity) * (float)rb.mass;
		
		Vector3 rot = Vector3.ClampMagnitude(rb.angularVelocity, (float)maxAngularVelocity);
		
		// Torque needed to bring the angular velocity back within the maxAngularVelocity limit.
		Vector4 torque = inertia * (rot - rb.angularVelocity);
		
		rb.AddTorque(torque);
		
		rb.AddForce(accel - rb.velocity * 0.0f * rb.velocity.magnitude);
		
	}
	
	public void DoGPWaypoint(GPWaypoint wp){
		Vector3 vel = Vector3.ClampMagnitude(rb.rotation * Vector3.forward * rb.velocity.magnitude, (float)maxSpeed);
		Vector3 accel = (vel - rb.velocity) * (float)rb.mass;
		
		Vector3 rot = Vector3.ClampMagnitude(rb.angularVelocity, (float)maxAngularVelocity);
		
		Vector4 torque = inertia * (rot - rb.angularVelocity);

		// Adds the waypoint's yaw torque and forward thrust on top of the same speed and spin
		// correction that PhysTick applies.
		rb.AddTorque(new Vector3(0, wp.torque, 0) + (Vector3)torque);
		
		
		rb.AddForce(rb.rotation * Vector3.forward * wp.acceleration + accel);
		
		
	}
	

	
	
}
