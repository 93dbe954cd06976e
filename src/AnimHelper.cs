/*
 * Each time the object is enabled, starts every listed particle system and plays every listed clip
 * once through one audio source.
 */
using UnityEngine;

public class AnimHelper : MonoBehaviour {
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private ParticleSystem[] partSys;
    [SerializeField]
    private AudioClip[] clips;

    private void OnEnable() {
        foreach (ParticleSystem ps in partSys)
            ps.Play();
        foreach (AudioClip clip in clips)
            audioSource.PlayOneShot(clip);
    }
}
