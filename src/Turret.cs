/*
 * Picks and tracks a missile to intercept. When it has no target, or its target is painted by more
 * than one turret, Update sways idly and scans Missiles.me for missiles whose stamp differs from
 * category. It keeps the one with the fewest paints among those whose intercept lies within
 * engagementRange and inside the arc around the parent's forward. A missile's Paints count is
 * incremented when a turret takes it and decremented when that turret lets it go. With a target,
 * the turret yaws toward the predicted intercept and drops the target once it leaves range or arc.
 */
using UnityEngine;
using System;

[Serializable]
public class Turret : MonoBehaviour {

    protected float rand;
  protected Transform target;
  // The preffered engagement distance
  protected double engagementRange;
  protected Vector3 predictedTarget;
  protected Quaternion predictedRotator;

     public double shellSpeed;
     public double turretRotationSpeed;
     public double arc;
  public string category;

  public Turret() {
    // Gives each turret its own phase in the idle sine sway.
    rand = UnityEngine.Random.value * 360;
    engagementRange = 40;
    shellSpeed = 5;
    turretRotationSpeed = 1;
    // arc is a half-angle in radians; π/4 means the intercept must be within 45 degrees of
    // forward, tested as dot > cos(arc) ≈ 0.707.
    arc = Mathf.PI * 0.25;
  }


    public void Start () {
    }
    
    // Check whether the given missiles identify us as a target
    public bool HasUsAsTarget (Missile m) {
    // True only when the missile lists this turret's category and Targets.Instance() is non-null.
    foreach(string c in m.targetCategories) {      if (c == category && Targets.Instance () != null) return true;    }
    return false;    
  }
    
    public void Update () {
        // A shared target (count > 1) triggers a rescan; this turret's paint is released first,
        // and the old target is kept unless a less-painted candidate is found.
        if (!target || ((Paints)target.GetComponent(typeof(Paints))).count > 1) {
            if (target)
                ((Paints)target.GetComponent(typeof(Paints))).count--;
            // Idle sway is ±20 degrees of yaw, approached at 0.1 degree per frame.
            var q = Quaternion.Euler(0, Mathf.Sin(Time.time+rand)*20,0);
      var q2 =  Quaternion.RotateTowards(transform.localRotation, q, 0.1f);
      transform.localRotation = q2;
    
      if (Missiles.me) {
        foreach (Transform t in Missiles.me) {
          var m = (Missile)t.GetComponent(typeof(Missile));
          if (m.stamp != category)  {
            var interceptPoint = InterceptPoint(t);
            if (interceptPoint.magnitude < engagementRange) 
        if ( Vector3.Dot(transform.parent.forward, interceptPoint.normalized) > Mathf.Cos((float)arc) ) {
          
              if (target) {
                if (((Paints)target.GetComponent(typeof(Paints))).count > ((Paints)t.GetComponent(typeof(Paints))).count)
                  target = t;
              } else target = t;
                        }
          }
        }
      }
      
      if (target)
        ((Paints)target.GetComponent(typeof(Paints))).count++;
        }
    
        if (target) {
      var interceptPoint = InterceptPoint(target);
      // InterceptPoint is relative to the turret, so the turret's position is added to get a world
      // point.
      var predictedTarget = interceptPoint + transform.position;   
      this.predictedTarget = predictedTarget;
      var q = Quaternion.LookRotation(interceptPoint,Vector3.up);

      // Predicted rotator
      this.predictedRotator = q;

      var euler = q.eulerAngles;

      // Only yaw is kept for the base; TurretGun takes the pitch from GetPredictedRotator.
      euler.x=0;
      euler.z=0;

      q = Quaternion.Euler(euler);
      var q2= Quaternion.RotateTowards(transform.rotation, q, (float)turretRotationSpeed);
      
      transform.rotation = q2;
      
      // An unsolvable intercept comes back as an infinite vector, whose magnitude always fails the
      // range test, so the target is dropped.
      if (interceptPoint.magnitude >= engagementRange) {
        ((Paints)target.GetComponent(typeof(Paints))).count--;
        target = null;
      } else 
        if ( Vector3.Dot(transform.parent.forward, interceptPoint.normalized) <= Mathf.Cos((float)arc) ) {
        ((Paints)target.GetComponent(typeof(Paints))).count--;
        target = null;
        }
    
        
    }
    }

  
  public Transform GetTarget () {
    return target;
  }
  
  public Vector3 GetPredictedTarget () {
    return predictedTarget;
  }
  public Quaternion GetPredictedRotator() {
    return predictedRotator;
  }

  /// <summary>
  /// Splits the target velocity into a line-of-sight part and a lateral part v2. The shell matches
  /// v2 and closes at sqrt(shellSpeed² − |v2|²), and the result is that shell velocity times
  /// distance/closing speed. E.g. shellSpeed 5, target 10 units ahead moving sideways at 3: sc =
  /// 16, closing speed 4, time 2.5, giving a point 10 ahead and 7.5 sideways.
  /// </summary>
  public Vector3 InterceptPoint(Transform t) {
    var vToTarget = t.transform.position - transform.position;
    var norm = vToTarget.normalized;
    var va = t.gameObject.rigidbody.velocity;
    var v1 = Vector3.Dot (norm,va)*norm;
    var v2 = va - v1;
    var sc = shellSpeed*shellSpeed - v2.sqrMagnitude;
    if (sc > 0) {
      var sqrt= Mathf.Sqrt((float)sc);
      var vi = norm * sqrt + v2;
      vi = vToTarget.magnitude / sqrt * vi;
      return vi;
    }
    // Returned when the shell cannot match the target's lateral speed (sc ≤ 0).
    return new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
      
  }
  
  /// <summary>
  /// The object parameter fits the SetCategory message sent by BroadcastMessage.
  /// </summary>
  public void SetCategory (object _category) {
    category =  (string)_category;
  }
}
