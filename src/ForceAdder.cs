/*
 * Pushes a body staying in its trigger upward by a set force, at most once per cycletime across
 * all colliders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceAdder : MonoBehaviour {
    [SerializeField]
    private float force;
    [SerializeField]
    private float cycletime;
    /// <summary>
    /// This gate is shared by all colliders, so while a cycle runs, other bodies in the trigger get
    /// no force. OnEnable reopens it in case a cycle was cut off before it could reset the gate.
    /// </summary>
    private bool canAct;

    private void Awake() {
        canAct = true;
    }
    private void OnEnable() {
        canAct = true;
    }

    private void OnTriggerStay2D(Collider2D collision) {
        if (canAct) {
            canAct = false;
            StartCoroutine(ActionCycle(collision));
        }
    }

    private IEnumerator ActionCycle(Collider2D collision) {
        Rigidbody2D rb = collision.gameObject.GetComponent<Rigidbody2D>();
        if(rb != null)
            rb.AddForce(new Vector2(0, force));
        yield return new WaitForSeconds(cycletime);
        canAct = true;
    }
}
