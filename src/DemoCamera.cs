/*
 * An orbit camera that circles a target transform, with mouse drag setting yaw and pitch and the
 * scroll wheel setting distance, and that eases smoothly to a new target. Update reads input,
 * advances the transition counter that SetTarget starts, then calls CalcPosition, which calls
 * SphereMove and through it AdjustedTargetPosition, before writing rotation and position to the
 * transform. The orbit centre is targetPosition plus adjustPosition, where adjustPosition is an
 * offset from the target's pivot to a point on its collider found by a sphere cast. Awake
 * publishes the instance in the static me.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoCamera : MonoBehaviour {
    public Transform target;
    public Transform lastTarget;
    /// <summary>
    /// Current smoothed distance; newDistance is the goal it approaches.
    /// </summary>
    public float distance = 5.0f;
    public float newDistance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;
    /// <summary>
    /// Pitch limits in degrees, applied to y every frame there is a target.
    /// </summary>
    public float yMinLimit = -80.0f;
    public float yMaxLimit = 90.0f;
    public float distanceMin = 0.5f;
    public float distanceMax = 15.0f;
    /// <summary>
    /// Yaw (x) and pitch (y) in degrees, accumulated from mouse drag.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;
    /// <summary>
    /// Orbit centre: follows the target directly, or is interpolated from oldTargetPosition during
    /// a transition.
    /// </summary>
    protected Vector3 targetPosition = new Vector3(0,0,0);
    /// <summary>
    /// Offset from targetPosition to the sphere-cast hit point on the target's collider.
    /// </summary>
    protected Vector3 adjustPosition = new Vector3(0,0,0);
    protected Vector3 position;
    protected Vector3 oldPosition;
    protected Quaternion rotation;
    protected Quaternion oldRotation;
    /// <summary>
    /// Transition progress, set to 1 by SetTarget and reduced by 0.3 per second, so a switch takes
    /// about 3.3 seconds.
    /// </summary>
    protected double track;
    [NonSerialized]
    public static DemoCamera me = null;
    protected Vector3 oldTargetPosition;
    protected Vector3 oldAdjustPosition;
    protected Vector3 newAdjustPosition = Vector3.zero;
    protected int screenshotCount;
    public void bStart() {
    }
    public void Awake() {
        me = this;
    }

    public void Start() {
        
        // Seeds yaw and pitch from the placed orientation so the orbit starts from it.
        var angles = transform.eulerAngles;
        this.x = angles.y;
        this.y = angles.x;
        
        if (rigidbody) rigidbody.freezeRotation = true;
        this.newDistance = this.distance;
        // Seeds position, which SetTarget and SphereMove read as the camera's current position.
        this.position = transform.position;
    }

    /// <summary>
    /// Records the current centre, offset, position and rotation as the start of the transition,
    /// and sets track to 1 so Update interpolates toward the new target.
    /// </summary>
    public void SetTarget(Transform newTarget) {
        this.track = 1;
        this.oldTargetPosition = this.targetPosition;
        this.oldPosition = this.position;
        this.oldRotation = this.rotation;
        this.lastTarget = this.target;
        this.target = newTarget;
        this.oldAdjustPosition = this.adjustPosition;
        // Works out the surface offset for the new target as if the camera kept its current offset
        // from the old target; when the cast misses, the last offset stays, as in SphereMove.
        this.newAdjustPosition = (Vector3)(this.AdjustedTargetPosition((((position - oldTargetPosition) + newTarget.position)), (newTarget.position), newTarget) ?? this.newAdjustPosition);
    }
    
    public Transform GetTarget() {
        return target;
    }
    
    // track the target's position
    public float SphereMove() {
        object adjusted;
        // Outside a transition the offset is recomputed from the real camera position, and
        // adjustPosition moves 80% of the way to it on each call.
        if (!(track > 0)) {
            adjusted = AdjustedTargetPosition(position, target.position, target);
            if (null != adjusted) {
                this.newAdjustPosition = (Vector3)adjusted;
            }
            this.adjustPosition = Vector3.Lerp(adjustPosition, newAdjustPosition, 0.80f);
        } else {
            // During a transition the cast starts where the camera would be if it kept its offset
            // from the moving target; adjustPosition is left alone because Update interpolates it.
            adjusted = AdjustedTargetPosition((((this.position - this.targetPosition) + target.position)), (target.position), target);
            if (null != adjusted) {
                this.newAdjustPosition = (Vector3)adjusted;
            }
        }
        // Scrolling up shrinks the distance: a wheel value of 0.1 from 5 gives 3, clamped to
        // 0.5–15.
        this.newDistance = Mathf.Clamp(((this.newDistance) - (Input.GetAxis("Mouse ScrollWheel") * 20)), this.distanceMin, this.distanceMax);
        // Moves 5% of the remaining gap per frame, so 5 toward 3 gives 4.9.
        this.distance = Mathf.Lerp(this.distance, this.newDistance, 0.05f);
        return this.distance;
    }
    
    /// <summary>
    /// Returns object so that null can mean the cast missed the collider; a target without a
    /// collider gets a zero offset.
    /// </summary>
    public object AdjustedTargetPosition(Vector3 _fromPosition, Vector3 _targetPosition, Transform collisionT) {
        var col = collisionT.collider;
        if (col == null) {
            return Vector3.zero;
        }
        var direction = (_targetPosition - _fromPosition).normalized;
        // The radius-2 cast starts 22 units behind _fromPosition and has no length limit, so it
        // still finds the collider when the camera is inside or close to it.
        var hits = Physics.SphereCastAll(((_fromPosition) - (direction * 22)), 2, direction);
        foreach (RaycastHit hit in hits) {
            if ((hit.collider == col)) {
                // hit.distance is measured from the shifted origin, so subtracting 22 gives
                // distance from _fromPosition: a hit at 27 lies 5 units ahead.
                var pos = ((direction * (hit.distance - 22)) + _fromPosition);
                pos = (pos - _targetPosition);
                return pos;
            }
        }
        return null;
    }
    
    // Calculate the current position
    
    public void CalcPosition() {
        this.rotation = Quaternion.Euler(this.y, this.x, 0);
        // Turns 5.5% of the way from the current rotation per frame; LookRotation then rebuilds it
        // with world up to remove roll.
        this.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.055f);
        this.rotation = Quaternion.LookRotation((this.rotation * Vector3.forward), Vector3.up);
        var d = SphereMove();
        var negDistance = new Vector3(0, 0, -d);
        this.position = ((this.rotation * negDistance) + this.targetPosition + this.adjustPosition);
    }
    
    // Listen for input from the mouse
    
    public void Update() {
        // Drag only steers while the left button is held and the GUI reports it is not busy.
        if (!GUIMaster.Instance.IsBusy() && Input.GetMouseButton(0)) {
            // Each frame's yaw step is capped at ±10 degrees: Mouse X 5 × 120 × 0.02 = 12 becomes
            // 10.
            this.x += this.ClampAngle((Input.GetAxis("Mouse X") * this.xSpeed) * 0.02F, -10, 10);
            this.y -= (Input.GetAxis("Mouse Y") * this.ySpeed) * 0.02F;
        }
        if (target) {
            if (track > 0) {
                this.track -= Time.deltaTime * 0.3;
                // Ease-in-out weight (sin((0.5 − track)π) + 1) / 2: track 1 gives 0, track 0.5
                // gives 0.5, track 0 gives 1.
                this.targetPosition = Vector3.Lerp((this.oldTargetPosition), (this.target.position), (float)((Mathf.Sin((float)((0.5 - track) * Mathf.PI)) + 1) * 0.5));
                this.adjustPosition = Vector3.Lerp((this.oldAdjustPosition), (this.newAdjustPosition), (float)((Mathf.Sin((float)((0.5 - track) * Mathf.PI)) + 1) * 0.5));
            } else {
                this.targetPosition = target.position;
            }
            this.y = this.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
            this.CalcPosition();
            transform.rotation = rotation;
            transform.position = position;
        }
        // GetKey is true on every frame the key is held, so one screenshot is written per frame,
        // numbered by screenshotCount.
        if (Input.GetKey("o")) {
            Application.CaptureScreenshot((("DemoScreenshot") + (screenshotCount) + (".png")));
            screenshotCount++;
        }
    }
    
    // Clamping angele to min/max value
    
    public float ClampAngle(float angle, float min, float max) {
        // Wraps by 360 only once and only outside ±360, then clamps: −370 becomes −10, then
        // clamped to min and max.
        if (!(angle >= -360F)) {
            angle += 360F;
        }
        if (!(angle <= 360F)) {
            angle -= 360F;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
