/*
 * Centres a splash GUI texture on the parent camera's pixel area and pins the object at the world
 * origin each frame. A polling coroutine loads the Demo level on the first key press.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DemoSplash : MonoBehaviour {

  public void Start () {
    var pos = transform.parent.camera.pixelWidth /2;
    var ws = guiTexture.pixelInset;
    ws.x = pos;
    guiTexture.pixelInset = ws;
    
    pos = transform.parent.camera.pixelHeight /2;
    ws = guiTexture.pixelInset;
    ws.y = pos;
    guiTexture.pixelInset = ws;

    StartCoroutine (KeyCheck());
  }
  
  // Update is called once per frame
  public void Update () {
    transform.position = Vector3.zero;
  }
  
  public System.Collections.IEnumerator KeyCheck () {
    while (true) {
      if (Input.anyKeyDown) {
        LoadDemo ();
        // Ending the coroutine here makes sure LoadDemo is called once.
        yield break;
      }
      yield return null;
    }
  }
  
  public void LoadDemo () {
    Application.LoadLevel ("Demo");
  }
}
