/*
 * Trigger volume that makes a missile drop its target on entering and regain it on leaving.
 * Colliders without a Missile are ignored.
 */
using UnityEngine;
using System;

[Serializable]
public class MissileEWarDetarget : MonoBehaviour {
    public string category;

    public MissileEWarDetarget() {}

    public void Start() {}
    public void OnTriggerEnter(Collider collision) {
        Missile missile = ((Missile)collision.gameObject.GetComponent(typeof(Missile)));
        if(missile && ValidMissile(collision.transform))
            Detarget(collision.transform);
    }
    public void OnTriggerExit(Collider collision) {
        Missile missile = ((Missile)collision.gameObject.GetComponent(typeof(Missile)));
        if(missile && ValidMissile(collision.transform))
            Retarget(collision.transform);
    }

    public void Update() {
    }

    public void Detarget(Transform t) {
        Missile m = ((Missile)(t.GetComponent(typeof(Missile))));
        m.Detarget();
    }

    public void Retarget(Transform t) {
        Missile m = ((Missile)(t.GetComponent(typeof(Missile))));
        m.Retarget();
    }

    public bool ValidMissile(Transform t) {
        Missile m = ((Missile)(t.GetComponent(typeof(Missile))));
        // Missiles whose stamp equals this volume's category are left alone on both entry and
        // exit.
        return m.stamp != category;
    }
    
    public void SetCategory(string _category) {category = _category;}
}
