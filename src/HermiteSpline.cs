/*
 * Builds a smooth path through control points, samples it into drawPoints, meshes it through a
 * PathMesher and moves this object along the samples. Each control point is stored both as a
 * vector and as a spawned marker. The curve is evaluated from marker positions, so moving markers
 * and then calling RedoPath reshapes the path. Start places four points and builds the curve and
 * mesh, and Update then walks the samples.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class HermiteSpline		 : MonoBehaviour {
	public Transform markerType;
	
	protected List controlPoints	 = new List();
	protected List vectorPoints		 = new List();
	protected List drawPoints		 = new List();
	
	protected List markers	 = new List();
	protected int currentPosition	 = 0;
	
	public Transform pathRenderer;
	protected Transform pr;
	
	public void AddVectorPoint(Vector3 p){
		vectorPoints.Add(p);
	}
	
	/// <summary>
	/// Needs i of at least 1. Appends two points near control point i: one a tenth of the chord
	/// from the previous point past p3, and one a hundredth of that chord behind it.
	/// </summary>
	public void VectorPointGuess(int i){
	// Messy, but not quite sure how to just preceed i with array len checks.
		var p3	 = (Vector3)controlPoints[i];
		var p1	 = (Vector3)controlPoints[i-1];
		var vector	 = (p3-p1) * 0.1f;
		AddVectorPoint(vector			+ p3);
		AddVectorPoint((-vector*.1f)	+ p3);
	}
	
	public void Start(){
		AddControlPoint(new Vector3(0, 0, 0));
		AddVectorPoint(-transform.forward);
		AddVectorPoint(transform.forward);
		
		AddControlPoint(new Vector3(25, 0, 40));
		AddControlPoint(new Vector3(25, 0, -25));
		AddControlPoint(new Vector3(-22, 0, -25));
		for (int i = 1; i < controlPoints.Count; i++){
			VectorPointGuess(i);
		}
		
		Calc();
		if(pr == null)
			pr	 = (Transform)Instantiate(pathRenderer, new Vector3(0,0,0), Quaternion.identity);
		Plot();
	}
	
	/// <summary>
	/// Spends this frame's distance budget of 2 units per second across the samples. Each sample
	/// closer than the remaining budget is reached and its distance subtracted. The next partial
	/// step ends the frame, and after the last sample the object stops.
	/// </summary>
	public void Update(){
		var time	 = Time.deltaTime;
		var speed	 = 2;
		for(float m	 = time*speed; m>0;){
			if(currentPosition < drawPoints.Count){
				var d	 = (Vector3)drawPoints[currentPosition];
				transform.LookAt(d);
				var vector	 = d - transform.position;
				if (vector.magnitude < m){
					transform.position = d;
					m -= vector.magnitude;
					currentPosition += 1;
				}
				else if (vector.magnitude >= m){
					transform.position	 += vector.normalized*m;
					break;
				}
			}
			else {
				break;
			}
		}
	}
	
	public void CreateMarker(Vector3 p){
		var m	 = (Transform)Instantiate(markerType, p, Quaternion.identity);
		var cp	 = m.GetComponent(typeof(ControlMarker)) as ControlMarker;
		cp.SetShip(gameObject);
		markers.Add(m);
	}
	
	public void AddControlPoint(Vector3 p){
		controlPoints.Add(p);
		CreateMarker(p);
	}
	
	public void AddVisibleControlPoint(Vector3 p){
		controlPoints.Add(p);
		CreateMarker(p);
		// Calc appends to drawPoints, so clearing it first avoids duplicated samples.
		drawPoints.Clear();
		Calc();
		Plot();
	}
	
	public void RedoPath(){
		drawPoints.Clear();
		Calc();
		Plot();
	}
	
	/// <summary>
	/// Bernstein form of a cubic Bézier curve: t=0 gives p0 and t=1 gives p3.
	/// </summary>
	public Vector3 CubicBezier(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3){
		var i	 = (1.0-t);
		var ts	 = t * t;
		var e	 = i * i;
		var ic	 = e * i;
		var tc	 = ts * t;
		Vector3 _ = ((float)ic*p0);	
		_ += ((float)(3*e*t)	* p1);
		_ += ((float)(3*i*ts)	* p2);
		_ += (tc				* p3);
		return _;
	}
	
	/// <summary>
	/// Cubic Hermite basis: s=0 returns P1 and s=1 returns P2, while T1 and T2 set the tangents at
	/// those ends.
	/// </summary>
	public Vector3 HermiteInt(float s, Vector3 P1, Vector3 T1, Vector3 P2, Vector3 T2){
		var sc	 =  s* s* s;
		var ss	 =  s* s;
		var p1	 = (2*sc-3*ss+1);
		var p2	 = (-2*sc+3*ss);
		var p3	 = (sc-2*ss+s);
		var p4	 = (sc-ss);
		return p1*P1+p2*P2+p3*T1+p4*T2;
	}

	public Vector3 ControlPoint(int index){
		return (markers[index] as Transform).position;
	}

	/// <summary>
	/// Returns half the chord between the neighbours of index, with the point itself standing in at
	/// either end. For points at x 0, 10 and 30, index 1 gives 15 in x.
	/// </summary>
	public Vector3 CalcControlPoint(int index){
		var previous	 = new Vector3();
		if (index>0)
			previous	 = ControlPoint(index-1);
		else
			previous	 = ControlPoint(index);
		var _next	 = new Vector3();
		if (index < controlPoints.Count-1)
			_next	 = ControlPoint(index+1);
		else
			_next	 = ControlPoint(index);
		return (_next - previous) * 0.5f;
	}
	
	public Vector3 CalcControlPoint0(int index){
		var previous	 = new Vector3();
		if(index > 0)
			previous = ControlPoint(index);
		var _next	 = new Vector3();
		if (index < controlPoints.Count-1)
			_next	 = ControlPoint(index+1);
		else
			_next	 = ControlPoint(index);
		return (previous - _next) * 0.5f;
	}
	
	
	/// <summary>
	/// Takes 80 samples per segment at t = 0 to 79/80, so the final control point itself is never
	/// added. Neighbours are clamped at the ends, which makes each end tangent half the adjacent
	/// chord.
	/// </summary>
	public void Calc(){
		var step	 = 80;
		for (int n = 0; n < controlPoints.Count-1; n++){
			var p0	 = ControlPoint(Mathf.Max(0, n-1));
			var p1	 = ControlPoint(Mathf.Min(controlPoints.Count-1, n+2));
			var p2	 = ControlPoint(n);
			var p3	 = ControlPoint(n+1);
			
			for (int i = 0; i < step; i++){
				var t	 = (float)i/step;
				// Catmull-Rom tangents, as CalcControlPoint gives: half the chord between each end's
				// neighbours.
				drawPoints.Add(HermiteInt(t, p2, (p3 - p0) * 0.5f, p3, (p1 - p2) * 0.5f));
			}
		}
	}
	
	public void Plot(){
		var pm	 = pr.GetComponent(typeof(PathMesher)) as PathMesher;
		pm.ChangeMesh(drawPoints, new List());
	}

}
