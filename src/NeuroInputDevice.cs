/*
 * Passes through whatever value is written to the public output field.
 */
using Boo.Lang;
using UnityEngine;
using System;

[System.Serializable]
public class NeuroInputDevice : NeuroInput
{

    public float output;

    public NeuroInputDevice()
    {
    }
	
	public override float Output ()
    {
        return output;
	}
}
