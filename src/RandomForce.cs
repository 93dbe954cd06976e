/*
 * At start, gives its body one impulse of random sign and size on each axis and a random spin,
 * then removes this component.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RandomForce : MonoBehaviour {
    [SerializeField]
    private float minForce;
    [SerializeField]
    private float maxForce;
    [SerializeField]
    private float minTorque;
    [SerializeField]
    private float maxTorque;
	void Start () {
        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        // The sign of one random value picks each direction, and a separate draw sets the
        // magnitude.
        rb.AddForce(new Vector2(Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(minForce, maxForce), Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(minForce, maxForce)), ForceMode2D.Impulse);
        rb.AddTorque(Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(minTorque, maxTorque));
        Destroy(this);
	}
}
