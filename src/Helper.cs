/*
 * Shared helpers: an interface for things fired on key events, the weapon hold animation types, a
 * 2D direction and raycast between two transforms, and a random one-shot sound.
 */
using UnityEngine;

public static class Helper {
    public interface IFireable {
        void Fire(bool isOnKeyDown);
    }
    public enum WeaponHoldAnimType {
        Hands,
        Pistol,
        PistolF,
        Shotgun,
        Sniper,
        Rifle,
        Nade,
        Sword,
        Box
    }
    public static Vector2 CalculateDir(Transform start, Transform dir) {
        Vector2 endPointPos2D = new Vector2(dir.position.x, dir.position.y);
        Vector2 startPointPos2D = new Vector2(start.position.x, start.position.y);
        // Ignores z. If both transforms share x and y, normalized returns a zero vector.
        return (endPointPos2D - startPointPos2D).normalized;
    }

    public static RaycastHit2D FastRaycast(Transform start, Transform dir, float dist, LayerMask mask) {
        Vector2 dir2D = CalculateDir(start, dir);
        return Physics2D.Raycast(new Vector2(start.position.x, start.position.y), dir2D, dist, mask);
    }
    public static void PlayRandomSound(AudioSource audioSource, AudioClip[] clips) {
        if(audioSource != null && clips != null)
            audioSource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }
}
