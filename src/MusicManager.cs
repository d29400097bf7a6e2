/*
 * Sets the action music volume each frame from the number of targets listed under "Missile".
 */
using UnityEngine;
using System;

[Serializable]
public class MusicManager : MonoBehaviour
{
    public AudioSource actionChannel;

    public MusicManager()
    {
    }
    
	// Use this for initialization
	public void Start ()
	{
	
	}
	
	// Update is called once per frame
	public void Update ()
	{
        float count = (float)Targets.Instance().GetTargets("Missile").Count;
        double k=0.1;
        double n=0;

        double a = count;
        double b = 1.0 + (a * a * k);
        double c = 1.0 / b;
        // Volume = 1 - 1/(1 + 0.1n²). With 0 missiles it is 0, with 1 about 0.09, with 3 about
        // 0.47 and with 10 about 0.91, approaching 1 as n grows.
        double d = 1.0 - c;

        n = d;

        actionChannel.volume = (float)(n);
        
    }
}
