/*
 * Idle control mode: left clicks go through TypicalClick, and right clicks ask the Server on the
 * Networking object to create a ship at p, staying in this mode.
 */
using UnityEngine;

[System.Serializable]
public class WaitingSelectMode : BaseControlMode
{
    public WaitingSelectMode()
    {
    }
    
    public override BaseControlMode Click (Vector3 p)
    {
    return TypicalClick.Click (p, this);
  }
  
  public override BaseControlMode RightClick (Vector3 p)
  {
  GameObject netGos  = GameObject.Find ("Networking");
  Server serverScript = (Server)netGos.GetComponent (typeof(Server));
  
  serverScript.CreateShip (p);
    return this;
  }
  
}
