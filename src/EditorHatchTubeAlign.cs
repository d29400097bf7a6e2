/*
 * An empty component: Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class EditorHatchTubeAlign : MonoBehaviour {
	public EditorHatchTubeAlign() {}

	public void Start() {

	}

	public void Update() {
	}
}
