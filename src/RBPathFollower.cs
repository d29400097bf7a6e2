/*
 * Drives a physics body through a sequence of marker points using a ConfigurableJoint. Each added
 * control point gets a marker instance linked back to this ship. On every FixedUpdate, Step moves
 * on to the next marker once the ship is within 3 units. Seek then aims the joint's target
 * rotation along the needed steering and sets its target velocity, stopping when the target lies
 * inside one of the estimated turning circles.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RBPathFollower : MonoBehaviour
{
    protected Boo.Lang.List markers = new Boo.Lang.List();
    protected Boo.Lang.List controlPoints = new Boo.Lang.List();
    public Transform markerType;
    protected Vector3 velocity = new Vector3(0,0,0);
    protected int activeIndex;
    protected double acceleration = 0.01;
    public float maxSpeed = 2;
    protected float speed;
    protected double turningSpeed = 0.01;

    
    public void Start()
    {
        
    }

    public void CreateMarker(Vector3 p)
    {
        var t = (Transform)Instantiate(markerType, p, Quaternion.identity);
        var ctrlMarker = (ControlMarker)t.GetComponent(typeof(ControlMarker));
        ctrlMarker.SetShip(gameObject);
        markers.Add(t);
    }
    public void AddControlPoint(Vector3 p)
    {
        controlPoints.Add(p);
        CreateMarker(p);
    }

    public void AddVisibleControlPoint(Vector3 p)
    {
        controlPoints.Add(p);
        CreateMarker(p);
        Calc();
        Plot();
    }

    public void Calc()
    {
    }

    public void Plot()
    {
    }

    public void Seek(Vector3 p, Vector3 position)
    {
        var desiredVelocity = p - position;
        // Steering is the change from the current velocity to the desired one. When the two match,
        // it falls back to the desired vector so that LookRotation still gets a direction.
        var steering = (desiredVelocity - rigidbody.velocity);
        if(steering.magnitude==0)steering = desiredVelocity;
        var len = 1;
        var rotation = Quaternion.LookRotation(steering);
        rotation = Quaternion.Inverse(rotation);

        var joint = (ConfigurableJoint)GetComponent(typeof(ConfigurableJoint));
        joint.targetRotation = rotation;

        var paused = false;
        if(rotation == this.transform.rotation) paused = true;

        // dot is the cosine between the ship's facing and the target direction: 1 dead ahead, -1
        // straight behind.
        var dot = Vector3.Dot(transform.forward, desiredVelocity.normalized);
        var moveDistance = rigidbody.velocity.magnitude * Time.fixedDeltaTime;
        var rDeltaTime = Mathf.Abs(rigidbody.angularVelocity.y) * Time.fixedDeltaTime;
        // The turn radius is estimated from the distance moved and the yaw turned in one physics
        // step. With no yaw rate the divisor is zero and turnRadius becomes infinite or NaN. Both
        // circle tests below then fail, so speed follows dot.
        var turnRadius = moveDistance / (0.8*Mathf.Sin(rDeltaTime));

        var speedScale = maxSpeed;

        // Example: with dot 0.5 and maxSpeed 2, an open path gives speed 1.
        if(dot < -0.7) { // 90+45 degrees
            speedScale = 0;
        }
        else if (dot>0.99 
            || (!((transform.right * (float)turnRadius - steering).magnitude < turnRadius)
            && !((-transform.right * (float)turnRadius - steering).magnitude < turnRadius)) ) {
            // dead ahead, or outside both turning circles
            speedScale = Mathf.Max(0, dot * maxSpeed);
        }else{
            // otherwise stop
            speedScale = 0;
        }

        // Debug circles are drawn on each side, centred len beyond the radius, shading from green
        // when stopped to red at full speed.
        DrawCircle(transform.right * ((float)turnRadius + len) + transform.position, (float)turnRadius, Color.Lerp(Color.green, Color.red, speedScale / maxSpeed));
        DrawCircle(-transform.right * ((float)turnRadius + len) + transform.position, (float)turnRadius, Color.Lerp(Color.green, Color.red, speedScale / maxSpeed));

        joint.targetVelocity = new Vector3(0, 0, -speedScale);
    }

    public Vector3 ControlPoint(int index)
    {
        // Indices past the end fall back to the first marker. FixedUpdate never calls this while
        // the marker list is empty.
        return index < markers.Count ? (markers[index] as Transform).position : (markers[0] as Transform).position;
    }

    public void Step(Vector3 position)
    {
        var controlPoint = ControlPoint(activeIndex);
        // The index advances only while a later marker exists, so the ship keeps seeking the last
        // marker.
        if((controlPoint-position).magnitude < 3 && activeIndex < markers.Count-1) activeIndex++;
        Seek(controlPoint, position);
    }

    public void FixedUpdate()
    {
        if(markers.Count>0) Step(transform.position);
    }

    public void DrawCircle(Vector3 p, float r, Color c)
    {
        var isSecond = false;
        var oldV = new Vector3();
        for(int i = 0; i < 360; i=i+1) {

            float x = Mathf.Sin(Mathf.Deg2Rad*i)*r;
            float z = Mathf.Cos(Mathf.Deg2Rad*i)*r;

            var newV = new Vector3(x, 0, z) + p;
            if(isSecond) {
                Debug.DrawLine(newV, oldV, c);
            }

            oldV = newV;
            isSecond = true;
        }
    }

}
