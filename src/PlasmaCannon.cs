/*
 * Fires a short, fading beam at one target picked from the shared Targets registry, then blocks
 * further shots for a cooldown. Fire gathers candidates from the requested categories and starts
 * the Fade coroutine on at most one of them. Fade raycasts every frame, moves the burn effect and
 * emits from it, applies damage, and clears the firing flag after the cooldown. Until then, Fire
 * returns at once.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;




public class PlasmaCannon : MonoBehaviour 
{

	protected LineRenderer line;
	public Color color;
	
	public float damagePerSec = 1.5F;
	public float maxRange = 30;
	
	public Transform burnEffectPrefab;
	protected Transform burnEffect;
	
	protected bool firing = false;
	protected ParticleHierachy particleHierachy;
	
	/// <summary>
	/// Cooldown in seconds after the beam ends, counted in scaled time.
	/// </summary>
	public double refactoryTime = 3.0;


	public void Start ()
	{
		line = GetComponent(typeof(LineRenderer)) as LineRenderer;
		burnEffect = Transform.Instantiate(burnEffectPrefab, Vector3.zero, Quaternion.identity) as Transform;
		particleHierachy = burnEffect.GetComponent(typeof(ParticleHierachy)) as ParticleHierachy;

	}
	
	public void Update ()
	{
	}
	
	public IEnumerator Fade(Transform t) {
		firing = true;
		var maxTime = 0.5;
		
		var time = 0.0;
		line.enabled = true;
		var offset = Random.insideUnitSphere;
		
		var hit = new RaycastHit();
		var p = t.position;
		var ray = new Ray(Vector3.zero, Vector3.zero);
		while (time < maxTime) {
			var f = 1.0 - time / maxTime;
			// If the target is destroyed mid-beam, the beam keeps aiming at its last known
			// position.
			if (t) p = t.position; 
			// As f falls from 1 toward 0 over the 0.5 second beam, the aim point slides from a
			// random offset onto the target and the tint alpha fades with f.
			var point = Vector3.Lerp(p + offset, p, (float)(1 - f));
			var origin = transform.position;
			
			ray.origin = origin;
			ray.direction = point-origin;
			
			// A hit moves the burn effect there, emits one particle and cuts the beam at the hit
			// point; 1.5 damage per second over a 0.5 second beam totals about 0.75.
			if (Physics.Raycast(ray, out hit, maxRange)) {
				burnEffect.transform.position = hit.point;
				particleHierachy.Emit(1);
				point = hit.point;
				var vd = hit.transform.GetComponent(typeof(VidDamage)) as VidDamage;
				// deltaTime is scaled time, so paused frames deal none.
				if (vd) vd.ApplyDamage(damagePerSec*Time.deltaTime);
			}
			line.SetPosition(0, transform.position);
			line.SetPosition(1, point);
			var c = color;
			c.a = (float)f;
			line.renderer.material.SetColor("_TintColor", c);
			time += Time.deltaTime;
			yield return null;
		}
		line.renderer.enabled = false;
		time = 0;
		while (time < refactoryTime) {
			time += Time.deltaTime;
			yield return null;
		}
		firing = false;
	}
	
	public void Fire (object _targetCategories) {
		if (firing) return; 
		
		// Expects a Boo List of category name strings.
		var targetCategories = _targetCategories as List;
		List targets = new List();
		
		foreach (string ta in targetCategories) {
			var list = Targets.Instance().GetTargets(ta);
			if (list != null) targets.AddRange(list);
		}

		foreach (Transform i in targets) {
			
			var delt = i.position-transform.position;
			var distance = delt.magnitude;
			
			if (distance > maxRange) {
				continue;
			}
			
			// Only targets within about 53 degrees of this object's right axis (dot above 0.6)
			// qualify, and each gets a 10% chance, so a call may fire at none.
			var del = Vector3.Dot(delt.normalized, transform.right);
			if (del > 0.6 && Random.value < 0.1) {
				StartCoroutine(Fade(i));
				break;
			}
			
		}
	}
}
