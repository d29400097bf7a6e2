/*
 * ApplyBurn turns the effect red and latches burnt, after which Retarget no longer deactivates it.
 */
using UnityEngine;

[System.Serializable]
public class DetargetEffectScript : MonoBehaviour {

    protected bool burnt;
    public void Start () {
    }
    
    public void Update () {
    }
    
    public void ApplyBurn () {
        burnt = true;
        renderer.material.SetColor ("_Color", Color.red);
    }
    
    
    public void Retarget () {
        if (burnt)
            return;
        
        transform.active = false;
    }
}
