/*
 * Plays the assigned music source once, when the object starts.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoMusic : MonoBehaviour {
    public AudioSource music;
    public void Start() {
        music.Play();
    }
    public void Update() {
    }
}
