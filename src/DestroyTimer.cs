/*
 * Destroys its object after minTime seconds, or after a random delay between minTime and maxTime
 * when randomTime is set.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour {
    [SerializeField][Tooltip("Uses min time if unchecked")]
    private bool randomTime = true;
    [SerializeField]
    private float minTime = 1;
    [SerializeField]
    private float maxTime = 5;
    void Start () {
		if(randomTime)
            Destroy(gameObject, Random.Range(minTime, maxTime));
        else
            Destroy(gameObject, minTime);
    }
}
