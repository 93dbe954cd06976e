/*
 * Holds hit points. The first time they are set to zero or below, the object dies: the death event
 * fires, an optional object is spawned carrying over this body's velocity and spin, and this
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour {
    [SerializeField]
    private float _HP = 15;
    /// <summary>
    /// The first lethal value is not stored, so HP keeps its last positive value.
    /// </summary>
    public float HP { get => _HP; set { if (value <= 0 && !isDead) { Die(); return; } _HP = value; } }
    public UnityEvent OnDeathEvent;
    [SerializeField]
    private GameObject spawnOnDeath;
    private bool isDead;

    private void Die() {
        if(OnDeathEvent != null)
            OnDeathEvent.Invoke();
        isDead = true;
        if(spawnOnDeath != null) {
            Rigidbody2D spawnRB = Instantiate(spawnOnDeath, transform.position, transform.rotation).GetComponent<Rigidbody2D>();
            Rigidbody2D rb = this.GetComponent<Rigidbody2D>();
            if(spawnRB != null && rb != null) {
                spawnRB.velocity = rb.velocity;
                spawnRB.angularVelocity = rb.angularVelocity;
            }
        }
        Destroy(gameObject);
    }
}
