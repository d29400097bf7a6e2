/*
 * Runs a small state machine through a delegate called on each Update: hidden at zero scale, then
 * growing after Activate, then Active. In the Active state it copies power and steering into its
 * Instruction, setting the changed flag only when a value differs, so SetRecipient must be called
 * before that state is reached.
 */
using UnityEngine;
using System;


[System.Serializable]
public class NavWidget : MonoBehaviour
{
    public double power = 1;
    public Vector3 steering = new Vector3(0, 0, 1);
    public int timePoint;
    protected Action stateFunction;
    protected Instruction recipient;

    public NavWidget()
    {
        stateFunction = new Action(Hidden);
    }

    public void Start()
    {
        transform.localScale = new Vector3(0,0,0);
    }
    
    public void Hidden()
    {
        
    }

    /// <summary>
    /// Starts the reveal; NavPath and ShipWidget send it when they open the widget.
    /// </summary>
    public void Activate()
    {
        stateFunction = new Action(Revealing);
    }
    
    public void Revealing()
    {
        Vector3 v = transform.localScale;
        v.x = v.x + 0.05f;
        v.y = v.y + 0.05f;
        v.z = v.z + 0.05f;
        transform.localScale = v;
        
        // Each axis grows 0.05 per frame and the magnitude is scale times √3, so 6 is reached at a
        // scale of 3.5, after 70 frames.
        if(v.magnitude >= 6)
            stateFunction = new Action(Active);
        
    }
    
    public void Active()
    {
        if(power != recipient.engineOutput)
        {
            recipient.engineOutput = power;
            recipient.changed = true;
        }
        if(steering != recipient.steerRate)
        {
            recipient.steerRate = steering;
            recipient.changed = true;
        }
    }


	public void Update ()
    {
        stateFunction();	    
	}
    
    public void SetRecipient(Instruction instruction)
    {
        recipient = instruction;
    }
	
}
