/*
 * Starting 0.8 s after Start, raises and then lowers a light's intensity over about 1.6 s, then
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class CatastrophicLightScript : MonoBehaviour
{
	public void Start()
	{
		Invoke("InitLight", .8f);
	}
	
	public void InitLight()
	{
		StartCoroutine(LightIntensity());
	}

	public void Update()
	{}
	
	public IEnumerator LightIntensity()
	{
		double t = 0;
		double f = 0;
		
		double m = 1.6;
		
		while(f < 1)
		{
			f = t / m;
			// sin(π√f) peaks at f = 0.25, giving intensity 10 at t = 0.4 s, and falls back to 0 as
			// f reaches 1.
			float i = Mathf.Sin(Mathf.PI * Mathf.Sqrt((float)f));
			
			light.intensity = (float)(i * 10);
			
			t += Time.deltaTime;
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
