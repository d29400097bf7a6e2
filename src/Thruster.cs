/*
 * Dims the lens flare with the squared camera distance: brightness is 0.4 up to 10 units and 0.1
 * at 20 units.
 */
using UnityEngine;

[System.Serializable()]
public class Thruster : MonoBehaviour
{
  public void Start()
  {
  }

  public void Update()
  {
    Vector3 camDist = transform.position - Camera.main.transform.position;
    (GetComponent(typeof(LensFlare)) as LensFlare).brightness = 1.0f / Mathf.Max(1, camDist.magnitude * camDist.magnitude * 0.01f) * 0.4f;
  }
}
