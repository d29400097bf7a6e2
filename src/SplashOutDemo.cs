/*
 * Centres a GUI texture on the parent camera as DemoSplash does, and disables the DemoGui
 * component on the same object. It then fades the texture out over 4 seconds. At the end it
 * re-enables DemoGui, hides the texture and disables itself, which also stops Update pinning it at
 * the origin.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SplashOutDemo : MonoBehaviour {

  public void Start () {
      var pos = transform.parent.camera.pixelWidth /2;
    var ws = guiTexture.pixelInset;
    ws.x = pos;
    guiTexture.pixelInset = ws;
    
    pos = transform.parent.camera.pixelHeight /2;
    ws = guiTexture.pixelInset;
    ws.y = pos;
    guiTexture.pixelInset = ws;
    ((DemoGui)gameObject.GetComponent (typeof(DemoGui))).enabled = false;
    StartCoroutine (Fade());
  }
  
  // Update is called once per frame
  public void Update () {
    transform.position = Vector3.zero;
  }
  
  public System.Collections.IEnumerator Fade () {
    double maxTime = 4.0f;
    double t = 0;
    while (t < maxTime) {
      t += Time.deltaTime;
      // Alpha falls linearly, e.g. after 1 s it is 0.75.
      var a = 1 - t / maxTime;
      var c = guiTexture.color;
      c.a = (float)a;
      guiTexture.color = c;
      yield return null;
    }
    
  ((DemoGui)gameObject.GetComponent (typeof(DemoGui))).enabled = true;
    
    guiTexture.enabled = false;
    enabled = false;
  }
}
