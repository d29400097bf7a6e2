/*
 * Pitches a gun under a Turret found two levels up the hierarchy and switches firing by broadcast.
 * With a target, it copies the pitch of the turret's predicted rotator and keeps its own yaw and
 * roll; without one it bobs by ±5 degrees. FireControl broadcasts Fire or CeaseFire only when the
 * target state changes.
 */
using UnityEngine;
using System;

[Serializable]
public class TurretGun : MonoBehaviour {

    protected float rand;
  protected Turret myBase;
  protected bool lastOnOff;
  
  public TurretGun () {
    rand = UnityEngine.Random.value * 360;
    // Starting true means the first frame without a target broadcasts CeaseFire.
    lastOnOff = true;
    
  }
  
  public void Start () {
    // The grandparent transform must carry a Turret, or the cast fails.
    myBase = (Turret)transform.parent.parent.GetComponent (typeof(Turret));
  }
  
  public void Update () {
    if (GetTarget()) {
      var targetPos = GetTarget().transform.position;
      var vToTarget = targetPos-transform.position;

      var q = Quaternion.LookRotation (vToTarget);
      var euler = q.eulerAngles;
      
      euler.y = transform.rotation.eulerAngles.y;

      q = Quaternion.Euler (euler);
      
      // The pitch actually applied comes from the base turret's predicted rotator.
      q = myBase.GetPredictedRotator();
      var euler2 = transform.rotation.eulerAngles;
      euler2.x = q.eulerAngles.x;
      q = Quaternion.Euler (euler2);
      
      // The gun turns at most 0.6 degrees per frame.
      Quaternion q2 = Quaternion.RotateTowards (transform.rotation, q , 0.6f );
      transform.rotation = q2;      
    } else {
      var euler2 = transform.rotation.eulerAngles;
      euler2.x = Mathf.Sin (Time.time + rand)*5;
      var q = Quaternion.Euler (euler2);
      Quaternion q2 = Quaternion.RotateTowards (transform.rotation, q , 0.6f );

      transform.rotation = q2;
    } 
    
    FireControl (GetTarget()?true:false);
  }
  
  public Transform GetTarget () {
    return myBase.GetTarget();
  }
  
  public void FireControl (bool onOff) {
    if (onOff != lastOnOff) {
      if (onOff) 
        BroadcastMessage("Fire");
      else
        BroadcastMessage("CeaseFire");
    }
    lastOnOff = onOff;
  }
  
  public void Deactivation () {
    BroadcastMessage("CeaseFire");
    active = false;
  }
  /// <summary>
  /// Registers a callback on the given VidDamage that stops firing and deactivates this object.
  /// </summary>
  public void FatalEventRegister (VidDamage vd) {
    vd.Register (new ActionCallable(delegate() {
      Deactivation ();
    }));
    
  }
}
