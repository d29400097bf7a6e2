/*
 * Tracks accumulated damage on an object and shows it by swapping lightmap textures and flickering
 * glow materials in proportion to damage over maxDamage. Start collects the affected materials,
 * which Update needs, and broadcasts this component to listeners in its hierarchy. When damage
 * reaches maxDamage, FinalDestruct spawns the destruction prefab and calls each registered
 * deactivator.
 */
using UnityEngine;
using System.Collections;

using Boo.Lang;

/**
Manages the damage a particular entity takes (can be a spacecraft, or a structure)
*/
public class VidDamage : MonoBehaviour {

	public Transform destructPrefab;
	
	/**
	LightMaps
	*/
	public Texture[] textures;
	public double maxDamage = 10;
	
	/**
	 * The mesh nodes to manage 
	 */
	public Transform[] meshNodes;
	
	/**
	damage sustained
	*/
	protected double damage = 0;
	
	protected Material[] lmMaterials;
	protected Material[] gmMaterials;
	
	protected string lightMapKey = "_LightMap";
	protected string glowMapKey  = "_GlowMap";
	protected List deactivators = new List();
	
	/// <summary>
	/// Setting Damage adds to the total rather than replacing it.
	/// </summary>
	public float Damage {
		set {
			ApplyDamage(value);
		}
	}
	
	public void Start () {
		EnumerateDamageableMaterials();
		BroadcastMessage("FatalEventRegister", this);
		BroadcastMessage("RegisterVidDamage", this);
	}
	
	
	public void Update () {
		foreach (Material ua in gmMaterials) {
		// Each frame, each glow material starts a flicker with chance 0.001 times the damage
		// fraction, for example 0.0005 at half damage.
		if (Random.value<0.001 * damage / maxDamage)
			StartCoroutine(Flicker(ua));
		}
	}
	
	public IEnumerator Flicker(Material m) {
		// The flicker continues each frame with 99% chance, so it lasts about 100 frames on
		// average; in each frame the glow is off with chance 0.9 times the damage fraction.
		while (Random.value < 0.99) {
			if (Random.value < damage / maxDamage * 0.9) 
				m.SetFloat("_GlowPower", 0);
			else
				m.SetFloat("_GlowPower", 9);
			yield return null;
		}
	}
	
	
	/**
	Deal damage to the object.
	*/
	public void ApplyDamage(float val) {
		// Once damage reaches maxDamage nothing more is added, so ApplyDamage triggers
		// FinalDestruct only on the call that crosses the limit.
		if (damage < maxDamage) {
			damage += val;
			AdjustSceneObject();
		}
	}
	
	/**
	Identify all the materials that need to be damage-managed 
	*/
	public void EnumerateDamageableMaterials() {
		var lmlist = new List();
		var gmlist = new List();
		
		foreach (Transform ua in meshNodes) {
			var r = ua.renderer;
			if (r) 
			foreach (Material ub in r.materials) {
			if (ub.HasProperty(lightMapKey))
			lmlist.Add(ub);
			// A glow material counts only if a glow texture is actually set.
			if (ub.HasProperty(glowMapKey) && ub.GetTexture(glowMapKey) != null)
			gmlist.Add(ub);	}
		}
		
		lmMaterials = (Material[])Builtins.array(typeof(Material), lmlist);
		gmMaterials = (Material[])Builtins.array(typeof(Material), gmlist);
	}
	
	/**
	Adjust the Scene Object to the current damage level.
	*/
	public void AdjustSceneObject() {
		if (damage >= maxDamage) FinalDestruct();
		else {
			var perc = damage / maxDamage;
			// The lightmap index is the damage fraction times the texture count, rounded down:
			// damage 6 of 10 with 4 textures gives 2.4, so index 2.
			var af = perc * textures.Length;
			var fi = (int)af;
			if (fi < textures.Length) {
				foreach (Material ua in lmMaterials) {
					ua.SetTexture(lightMapKey, textures[fi]);
				}
			}
		}
	}
	
	public void FinalDestruct() {
		var o = Transform.Instantiate(destructPrefab, transform.position, transform.rotation) as Transform;
		var ds = (o.GetComponent(typeof(DestructionScript)) as DestructionScript);
		ds.SetDestructee(transform);
		
		
		foreach (ICallable c in deactivators) {
			c.Call(new object[0]);	
		}
	}
	
	/// <summary>
	/// Every collision deals 1 damage, so the default maxDamage of 10 is reached on the tenth.
	/// </summary>
	public void OnCollisionEnter() {
		ApplyDamage(1);
	}
	
	public void Register(ICallable c) {
		deactivators.Add(c);
	}
}
