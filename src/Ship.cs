/*
 * Dresses a ship's hierarchy when it wakes. Every transform is visited depth-first, parent before
 * children. Nodes tagged as turret bases, turret guns, hatches or particles have their placeholder
 * mesh hidden and get instantiated parts parented beneath them. The class also collects the
 * MissileHatch components that hatches register, so OpenHatches can open them all.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable()]
public class Ship : MonoBehaviour {

	public delegate void NodeFunc(Transform node);

	/// <summary>
	/// Adapts a one-Transform delegate to ICallable for Walk; Call casts its first argument to
	/// Transform and returns null.
	/// </summary>
	protected class NodeCallable : ICallable {
		protected NodeFunc fn;
		public NodeCallable(NodeFunc _fn) {
			fn = _fn;
		}
		public object Call(object[] args) {
			fn((Transform)args[0]);
			return null;
		}
	}

	public Transform hatchPrototype;
	public Transform turretPrototype;
	public Transform turretGunPrototype;
	public Transform missileTubePrototype;
	public Vector3   missileTubeOffset;
	public Color     plasmaColor;
	protected List hatches;

	public Ship() {
		missileTubeOffset = new Vector3(0, 0.0065f, 0.0078f);
		hatches = new List();
	}
	public void Start () {
	}
	public void Awake () {
		Walk(transform, new NodeCallable(Dress));
	}

 	public void Update () {
	}
	
	/// <summary>
	/// Loads the named resource and places it at the parent's position and rotation; Dress later
	/// resets the 12x scale to 0.01 for the Gun.
	/// </summary>
	public GameObject Create(string name, Transform parent) {
		GameObject prefab = (GameObject)Instantiate(Resources.Load(name), parent.position, parent.rotation);
		// This will scale the mesh for the clones
		prefab.transform.localScale = new Vector3(12, 12, 12);
		//Parent the instantiated for debugging and accessability purposes
		prefab.transform.parent = parent;
		return prefab;
	}
	public Transform CreateFromPrototype(Transform prototype, Transform parent) {
		Transform prefab = (Transform)Instantiate(prototype, parent.position, parent.rotation);
		
		// The copy takes the parent's world scale as its local scale, set before it is parented.
		prefab.localScale = parent.lossyScale;
		prefab.parent = parent;

		return prefab;
	}
	public void MeshOff(Transform node) {
		Renderer r = node.gameObject.renderer;
		r.enabled = false;
	}
	public void Dress(Transform node) {
		Transform t;

		if(node.tag == "TurretBase") {
			MeshOff(node);
			t = CreateFromPrototype(turretPrototype, node);
			t.gameObject.AddComponent(typeof(Turret));
		}
		if(node.tag == "TurretGun") {
			MeshOff(node);
			t = CreateFromPrototype(turretGunPrototype, node);
			t.gameObject.AddComponent(typeof(TurretGun));
		}
		if(node.tag == "Hatch") {
			MeshOff(node);
			CreateFromPrototype(hatchPrototype, node);
			t = CreateFromPrototype(missileTubePrototype, node);
			// The tube is shifted by missileTubeOffset in the hatch's local space.
			t.localPosition = t.localPosition + missileTubeOffset;
			// The missile tube prototype must carry a PlasmaCannon; otherwise GetComponent returns
			// null and setting color throws.
			PlasmaCannon plasmaCannon = (PlasmaCannon)t.gameObject.GetComponent(typeof(PlasmaCannon));
			plasmaCannon.color = plasmaColor;
		}
		if(node.tag == "Particle") {
			GameObject gun = Create("Gun", node);
			gun.transform.localScale = new Vector3(1, 1, 1) * 0.01f;
		}
	}
	
	
	public void Walk(Transform node, ICallable fn) {
		fn.Call(new object[]{node});
		foreach(Transform child in node) {
			Walk(child, fn);
		}
	}

	/// <summary>
	/// Receives the hatches that MissileHatch.Start announces upward.
	/// </summary>
	public void RegisterHatch(Transform hatch) {
		hatches.Add(hatch.GetComponent(typeof(MissileHatch)));
	}

	public void OpenHatches() {
		// Each registered entry is cast to MissileHatch, so RegisterHatch must only receive
		// transforms that carry one.
		foreach(MissileHatch m in hatches ) {
			m.Open();
		}
	}
}
