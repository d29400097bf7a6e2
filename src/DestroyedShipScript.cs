/*
 * Prepares the materials of a wrecked ship. Start gives every mesh-node material that has
 * _LightMap the lightmap, and collects each material that has _GlowPower with its glow set to
 * zero. Each frame, Update gives every collected material a 0.1% chance to start a Flicker
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DestroyedShipScript : MonoBehaviour {

  public Texture lightmap;
  public Texture glowmap;
  public Transform[] meshNodes;
  
  protected string lightMapKey;
  protected string glowPowerKey;
  
  protected Material[] gmMaterials;
  
  public DestroyedShipScript () {
    lightMapKey = "_LightMap";
    glowPowerKey = "_GlowPower";
  }

  // Use this for initialization
  public void Start () {
    var glowMaterials = new List<Material>();
    
    foreach (Transform node in meshNodes) {
      var r = node.renderer;
      // Nodes without a renderer are skipped.
      if (r) {
        foreach (Material material in r.materials) {
          if (material.HasProperty(lightMapKey)) {
            material.SetTexture(lightMapKey, lightmap);
          }
          if (material.HasProperty(glowPowerKey)) {
            material.SetFloat(glowPowerKey, 0f);
            glowMaterials.Add (material);
          }
        }
      }
    }
    gmMaterials = glowMaterials.ToArray();    
  }
  
  public void Update () {
    foreach (Material m in gmMaterials) {
      if (Random.value < 0.001) {
        StartCoroutine(Flicker(m));
      }
    }
  }
  
  public System.Collections.IEnumerator Flicker (Material m) {
  // Each frame the flicker continues with 99% probability, so it lasts about 100 frames on
  // average.
  while (Random.value < 0.99) {
    // Within a flicker, about one frame in 100 sets glow power to 9 and the rest set it to 0.
    if (Random.value < 0.99)
      m.SetFloat ("_GlowPower", 0);
    else
      m.SetFloat ("_GlowPower", 9);
    yield return null;
  }
  }
}
