/*
 * A component whose constructor, Start and Update have empty bodies.
 */
using UnityEngine;
using System;

[Serializable]
public class TurretCoordinator : MonoBehaviour {

    

    public TurretCoordinator () {
    }
    
    public void Start () {
        
    }
    
    public void Update () {
        
    }
}
