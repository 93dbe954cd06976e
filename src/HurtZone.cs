/*
 * Damages any object with Health that touches or stays inside its collider. It either kills the
 * object at once or subtracts dmg at most once per cycletime per object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class HurtZone : MonoBehaviour {
    [SerializeField]
    private bool isInstantKill;
    [SerializeField]
    private float dmg;
    [SerializeField]
    private float cycletime;
    List<string> cantDmg = new List<string>();

    private void OnCollisionStay2D(Collision2D collision) {        
        Damage(collision.gameObject);
    }

    private void OnTriggerStay2D(Collider2D collision) {        
        Damage(collision.gameObject);
    }

    private void Damage(GameObject go) {
        Health hp = go.GetComponent<Health>();
        if (hp == null)
            return;
        // The cooldown is keyed by object name, so objects that share a name also share one
        // cooldown.
        if (cantDmg.Contains(go.name))
            return;
        if (isInstantKill)
            hp.HP = 0;
        else {
            hp.HP -= dmg;
            // The cooldown starts only for non-lethal hits. Instant kills need none because the
            // target is destroyed.
            StartCoroutine(CantDmgAdd(go.name));
        }
    }

    private IEnumerator CantDmgAdd(string name) {
        cantDmg.Add(name);
        yield return new WaitForSeconds(cycletime);
        cantDmg.Remove(name);
    }
}
