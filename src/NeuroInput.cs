/*
 * Base signal source; unless overridden, Output gives a random integer from -100 to 99.
 */
using Boo.Lang;
using UnityEngine;
using System;


[System.Serializable]
public class NeuroInput : UnityEngine.Object
{
    public NeuroInput()
    {
    }

    public virtual float Output()
    {
        return UnityEngine.Random.Range(-100,100);
    }
}
