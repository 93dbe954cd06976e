/*
 * Every randomTickTime seconds, may swap the sprite to one of several alternative skins for that
 * skin's set time, then restore the default. Each entry rolls against its chance, and no new tick
 * rolls until the sprite has been reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinController : MonoBehaviour {
    [SerializeField]
    private Sprite skinDefault;
    [SerializeField]
    private float randomTickTime = 1;
    [SerializeField]
    private skinChange[] possibleSkinChanges;
    private SpriteRenderer spriteRenderer;
    private bool canChangeSkin = true;

    void Start() {
        canChangeSkin = true;
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(RandomTick(randomTickTime));
    }
    void TryChangeSkin() {
        if (canChangeSkin) {
            foreach (skinChange change in possibleSkinChanges) {
                // Int Random.Range returns 1 to 99, so a chance of 25 wins about 25 rolls in 99.
                // Every entry still rolls within one tick, the last success sets the sprite, and
                // each success starts its own reset timer.
                if (Random.Range(1, 100) <= change.chance) {
                    canChangeSkin = false;
                    spriteRenderer.sprite = change.sprite;
                    StartCoroutine(BoolResetTimer(change.time));
                }
            }
        }
    }

    private IEnumerator RandomTick(float tickTime) {
        yield return new WaitForSeconds(tickTime);
        TryChangeSkin();
        // Each tick starts the next one, so the loop runs for the object's whole life.
        StartCoroutine(RandomTick(tickTime));
    }

    private IEnumerator BoolResetTimer(float time) {
        yield return new WaitForSeconds(time);
        spriteRenderer.sprite = skinDefault;
        canChangeSkin = true;
    }

    [System.Serializable]
    private struct skinChange {
        public Sprite sprite;
        public float chance;
        public float time;
    }
}
