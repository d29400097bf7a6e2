/*
 * Tints a trigger box color1 while nothing overlaps it and color2 while something does. It counts
 * enters and exits in collided so that several overlapping colliders are tracked.
 */
using UnityEngine;

[System.Serializable]
public class DeliveryBox : MonoBehaviour {

  public Color color1;
  public Color color2;
  
  protected int collided;

  public void Start () {
    renderer.material.SetColor ("_Color", color1);
  }
  
  public void Update () {
  }
  
  public void SetBounds (Vector3 bounds) {
    transform.localScale = bounds;
  }
  
  public void OnTriggerEnter (Collider collider) {
    collided++;
    // Only the step from 0 to 1 recolours; later overlaps just add to the count.
    if (collided == 1)
      renderer.material.SetColor ("_Color", color2);
  }
  public void OnTriggerExit (Collider collider) {
    collided--;
    if (collided == 0)
      renderer.material.SetColor ("_Color", color1);
      
  }
  
  public bool IsTouchingSomething () {
    return collided > 0;
  }
}
