/*
 * Moves its object toward a sequence of spawned marker objects. Each added point spawns a
 * markerType instance, whose ControlMarker is told this object is its ship. Update calls Step once
 * any marker exists. Step moves to the next marker within 3 units of the current one and stops at
 * the last, then Seek turns toward it and changes speed. Targets come from marker transforms, not
 * controlPoints, so moving a marker changes the path.
 */
using Boo.Lang;
using System;

[Serializable()]
public class PathFollower : UnityEngine.MonoBehaviour {
	
	protected Boo.Lang.List markers = new Boo.Lang.List();
	
	protected Boo.Lang.List controlPoints = new Boo.Lang.List();
	
	public UnityEngine.Transform markerType;
	
	protected UnityEngine.Vector3 velocity = new UnityEngine.Vector3(0, 0, 0);
	
	protected int activeIndex;
	
	protected double acceleration = 0.001;
	
	protected float maxSpeed = 0.5f;
	
	protected float speed;
	
	protected double turningSpeed = 0.002;
	
	public void Start() {
	}
	
	/// <summary>
	/// Markers are appended in call order, and that order is the order Step visits them.
	/// </summary>
	public void CreateMarker( UnityEngine.Vector3 p ) {
		UnityEngine.Transform t = (UnityEngine.Transform)UnityEngine.Object.Instantiate(markerType, p, UnityEngine.Quaternion.identity);
		ControlMarker controller = (ControlMarker)t.GetComponent(typeof(ControlMarker));
		controller.SetShip(this.gameObject);
		markers.Add(t);
	}
	
	public void AddControlPoint( UnityEngine.Vector3 p ) {
		controlPoints.Add(p);
		CreateMarker(p);
	}
	
	public void AddVisibleControlPoint( UnityEngine.Vector3 p ) {
		controlPoints.Add(p);
		CreateMarker(p);
		Calc();
		Plot();
	}
	
	public void Calc() {
	}
	
	public void Plot() {
	}
	
	public UnityEngine.Vector3 Seek( UnityEngine.Vector3 p, UnityEngine.Vector3 position ) {
		UnityEngine.Vector3 desired = p - position;
		UnityEngine.Vector3 target = desired;
		double deltaDistance = 0.1;
		// Turns at most turningSpeed radians per call, that is 0.002 per frame.
		this.transform.forward = UnityEngine.Vector3.RotateTowards(this.transform.forward, target, (float)turningSpeed, 1.0f);
		float Acc = UnityEngine.Vector3.Dot(this.transform.forward, target);
		double circum = speed * 0.2;
		double angle = turningSpeed;
		// Radius of the turning circle at the current speed. For example, speed 0.5 gives 0.1 /
		// (0.5·sin 0.002) ≈ 100 units, and speed 0 gives 0.
		double circleDiameter = circum / (0.5 * UnityEngine.Mathf.Sin((float)angle));
		this.DrawCircle(this.transform.right * (float)(circleDiameter + deltaDistance) + this.transform.position, (float)circleDiameter);
		this.DrawCircle(-this.transform.right * (float)(circleDiameter + deltaDistance) + this.transform.position, (float)circleDiameter);
		if (!(Acc <= -9999999999990)) {
			// The target is relative to the ship, so this tests whether it lies inside either
			// side's turning circle. If so the ship brakes so it can turn, and otherwise it
			// accelerates.
			if ((this.transform.right * (float)circleDiameter - target).magnitude < circleDiameter || (-this.transform.right * (float)circleDiameter - target).magnitude < circleDiameter) {
				Acc = (float)(-acceleration);
			}
			else {
				Acc = (float)acceleration;
			}
		}
		else {
			Acc = (float)(-acceleration);
		}
		
		speed += Acc;
		// Speed stays within 0 to 0.5, so the ship never reverses.
		speed = UnityEngine.Mathf.Clamp(speed, 0f, maxSpeed);
		velocity = this.transform.forward * speed;
		// Moves 0.2 × speed per frame along its facing, for example 0.1 units at full speed.
		return position + velocity * 0.2f;
	}
	
	public UnityEngine.Vector3 ControlPoint( int index ) {
		// Reads the marker's live transform position.
		return (markers[index] as UnityEngine.Transform).position;
	}
	
	public UnityEngine.Vector3 Step( UnityEngine.Vector3 position ) {
		UnityEngine.Vector3 p = ControlPoint(activeIndex);
		// activeIndex stops at the last marker, so the ship keeps seeking that marker.
		if ((p - position).magnitude < 3) {
			if (activeIndex < markers.Count - 1) {
				activeIndex = activeIndex + 1;
			}
		}
		return Seek(p, position);
	}
	
	public void Update() {
		// The guard avoids indexing an empty marker list.
		if (markers.Count > 0)
			this.transform.position = this.Step(this.transform.position);
	}
		
	public void DrawCircle( UnityEngine.Vector3 p, float r ) {
		bool first = false;
		
		UnityEngine.Vector3 last = default(UnityEngine.Vector3);
		for (int i = 0; i < 360; i++) {
			float tx = UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * i) * r;
			float tz = UnityEngine.Mathf.Cos(UnityEngine.Mathf.Deg2Rad * i) * r;
			UnityEngine.Vector3 p_ = new UnityEngine.Vector3(tx, 0, tz) + p;
			if (first) {
				UnityEngine.Debug.DrawLine(p_, last, UnityEngine.Color.red);
			}
			last = p_;
			first = true;
		}
	}
}
