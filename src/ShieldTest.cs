/*
 * Each frame casts the mouse ray against this object's own collider, out to 100 units. On a hit it
 * hands the hit point to the shader as _BurnPointX, _BurnPointY and _BurnPointZ.
 */
using UnityEngine;
using System;

[Serializable]
public class ShieldTest : MonoBehaviour {
	protected Vector3 lp;

    public ShieldTest()
    {
		lp = new Vector3(0, 0, 0);
	}
	
	public void Start () {
    }
	
	public void Update () {
		Nxt();
    }

    public void Nxt() {
        Camera c = Camera.main;
        print (c != null);
        Ray r = c.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if(collider.Raycast(r, out hit, 100.0f)) {
            Debug.DrawLine(r.origin, hit.point);

            Vector3 v = hit.point;
            renderer.material.SetFloat("_BurnPointX", v.x);
            renderer.material.SetFloat("_BurnPointY", v.y);
            renderer.material.SetFloat("_BurnPointZ", v.z);
        }

        // 1 + sin(real time) swings between 0 and 2 with a period of about 6.28 seconds. It
        // ignores timeScale.
        renderer.material.SetFloat("_Range", (float)(1 + Mathf.Sin(Time.realtimeSinceStartup)));
    }
}
