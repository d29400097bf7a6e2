using UnityEngine;

[System.Serializable]
public class orthrotationtest : MonoBehaviour {

  // Use this for initialization
  public void Start () {
  
  }
  
  // Update is called once per frame
  public void Update () {
  
  }
  
  /// <summary>
  /// Lists the world positions of the children, 30 pixels apart.
  /// </summary>
  public void OnGUI () {
  var count = 0;
    foreach (Transform t in transform) {
      GUI.Label(new Rect(10,10+count,100,20), t.position.ToString());
      count+=30;
    }
  }
}
