/*
 * Drives a shader-drawn ring cursor. ResizeEvent pushes radius to the material's _Radius and to
 * the object's scale. Start, Radiate and the collapse coroutine all call it. Each frame Update
 * sends the world position as _Origin and then lets Radiate reset radius from time. AlphaSeek runs
 * at most one fade coroutine at a time; calls made while it runs only move its target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CursorLevel : MonoBehaviour {

  public double radius;
  protected LineRenderer line;
  public Color color;
  
  protected double currentAlpha;
  protected double targetAlpha;
  
  protected bool seeking;
  
  public CursorLevel() {
    radius = 1;
    currentAlpha = 1;
    targetAlpha = 1;
  }
  
  public void ResizeEvent () {
    renderer.material.SetFloat ("_Radius", (float)radius);
    // Scale spans the ring plus a margin, e.g. radius 1 gives a scale of 3 on every axis.
    transform.localScale = new Vector3 (1,1,1) * (float)(radius*2+1);
  }
  
  public void Start () {
    ResizeEvent();
  }
  
  public System.Collections.IEnumerator _Collapse () {
  double maxTime = 0.1;
  double time = maxTime;
  var startRadius = radius;
  while (time > 0) {
    time -= Time.deltaTime;
    // The first phase lasts 0.1 s and grows radius up to 1.2 times its starting value.
    radius = startRadius * (1+0.2*(1-time/maxTime));
    ResizeEvent();
    yield return null;
  }
  
  // The second phase lasts twice as long. It shrinks the grown radius to 0.8 of itself while
  // colour alpha falls from 1 to 0, and then the object is destroyed.
  maxTime *= 2;
  time = maxTime;
  startRadius = radius;
  while (time > 0) {
    time -= Time.deltaTime;
    radius = startRadius * (1-0.2*(1-time/maxTime));
    ResizeEvent();
    color.a = (float)(time/maxTime);
    renderer.material.SetColor ("_Color1", color);
    yield return null;
  }
  
  Destroy (gameObject);
  
  }
  
  public void SetColor (Color _color) {
  _color.a = 1;
  renderer.material.SetColor ("_Color1", _color);
  }
  
  public void AlphaSeek (float f) {
  targetAlpha = f;
  // The seeking flag stops a second coroutine from starting; the running one reads the new
  // targetAlpha on its next loop.
  if (!seeking)
  StartCoroutine (_AlphaSeek());
  }
  

  public System.Collections.IEnumerator _AlphaSeek () {
  seeking = true;
  while (targetAlpha != currentAlpha) {
    // Alpha rises at 2 per second and falls at 1 per second.
    double speed = 1;
    if (currentAlpha < targetAlpha)
    speed = 2;
    
    currentAlpha = Mathf.MoveTowards ((float)currentAlpha, (float)targetAlpha, Time.deltaTime * (float)speed);
    renderer.material.SetFloat ("_Alpha", (float)currentAlpha);
    yield return null;
  }
  renderer.material.SetFloat ("_Alpha", (float)currentAlpha);
  seeking = false;
  }
  
  public void Collapse () {
  StartCoroutine (_Collapse());
  }

  public void Update () {
    var p = transform.position;
    
    renderer.material.SetColor ("_Origin",new Color(p.x, p.y, p.z, 1));
    Radiate();
  }
  
  public void Radiate() {
    // The sine keeps radius between 0 and 1 with a period of about 6.28 s.
    radius = 0.5+Mathf.Sin (Time.fixedTime)*0.5;
    
    ResizeEvent();
  }
}
