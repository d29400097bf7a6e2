/*
 * Runs a two-stage destruction. SetDestructee reparents the target under this object and calls
 * Sequence, which activates every child of explosions and schedules Swap by name 0.8 s later. Swap
 * activates the replacement and walks the destructee's hierarchy depth-first with a stack. It
 * destroys Hatch and TurretBase parts 80% of the time and otherwise detaches them as free-floating
 * rigidbodies with random push and spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DestructionScript : MonoBehaviour {

  public Transform replacement;
  public Transform explosions;
  
  protected Transform destructee;
  
  public void Start () {
  }
  
  public void Update () {
  }
  
  public void SetDestructee (Transform _destructee) {
    destructee = _destructee;
    destructee.parent = transform;
    
    Sequence ();
  }
  
  public void StartExplosions () {
    foreach (Transform t in explosions) {
      t.gameObject.SetActive (true);
    }
  }
  
  public void Swap () {
    replacement.gameObject.SetActive (true);
    destructee.gameObject.SetActive (false);
    
    var toStart = new Stack<Transform>();
    toStart.Push (destructee);
    while (toStart. Count > 0) {
      Transform r = toStart.Pop();
      
      // Tagged parts are handled whole, so their children are never pushed.
      if (r.tag == "Hatch"||r.tag == "TurretBase" ) {
      if (Random.value < 0.8f)
        Destroy (r.gameObject);
      else {
        // Reparenting to this object lifts the part out of the destructee hierarchy before that
        // hierarchy is destroyed.
        r.parent = transform;
        var rb =(Rigidbody)r.gameObject.AddComponent (typeof(Rigidbody));
        rb.AddForce (Random.insideUnitSphere * 30f);
        rb.AddTorque (Random.onUnitSphere * 50f);
      rb.useGravity = false;
      }
      
      }
      else
      foreach (Transform c in r)
      toStart.Push (c);
    }
  
    Destroy (destructee.gameObject);
    
    foreach (Transform d in replacement) {
      // Every replacement child needs a rigidbody. It is pushed outward from this object's centre,
      // with a random offset of up to one unit added before normalising.
      d.rigidbody.AddForce (((d.position - transform.position) + Random.insideUnitSphere ).normalized * 3200f);
      d.rigidbody.AddTorque (Random.onUnitSphere * 800f);    
    }
  }

  public void Sequence () {
    StartExplosions ();
    Invoke ("Swap", 0.8f);
  }
}
