/*
 * Switches the material's main texture between textures[1] for PathMode.Remove and textures[0] for
 * every other mode.
 */
using UnityEngine;
using System;


[Serializable]
public class FirePotential : MonoBehaviour {
    public Texture[] textures;
    protected PathMode pathMode;

    public FirePotential() {
    }

    public void Start() {
    }

    public void Update() {
    }

    public void SetMode(PathMode pm) {
        // Does nothing when the mode is unchanged, so repeated calls with the same mode cost no
        // material update.
        if(pathMode != pm)
        {
            Texture texture = textures[0];

            if(pm == PathMode.Remove)
                texture = textures[1];

            renderer.material.SetTexture("_MainTex", texture);
            pathMode = pm;
        }
    }
}
