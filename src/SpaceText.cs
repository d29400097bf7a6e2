/*
 * Turns the object to face directly away from the main camera each frame and scales it by the
 * squared camera distance, for example 100 times its starting scale at distance 10.
 */
using UnityEngine;

[System.Serializable()]
public class SpaceText : MonoBehaviour
{
  protected Vector3 startScale;

  public void Start()
  {
    startScale = transform.localScale;
  }

  public void Update()
  {
    Vector3 someCameraPos = Camera.main.transform.position;
    Vector3 text = transform.position;
    Vector3 from = someCameraPos - text;
    transform.LookAt(text - from, Camera.main.transform.up);
    float dist = (float)System.Math.Pow(from.magnitude, 2.0);
    transform.localScale = startScale * dist;
  }
}
