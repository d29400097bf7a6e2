/*
 * Spins its object about the local Y axis at speed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class Planet : MonoBehaviour
{
    public double speed = 1.0;
    public void Start()
    { 
    }
    
    public void Update()
    {
        transform.Rotate(0, (float)(Time.deltaTime * speed), 0);
    }
}
