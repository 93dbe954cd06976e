/*
 * Fires a 2D hitscan ray on fire input. A canFire flag, cleared on each shot and restored by a
 * coroutine after cycletime, limits the fire rate. On a hit the shot subtracts dmg from any
 * Health, pushes any Rigidbody2D at the hit point, and spawns a hit effect turned to the surface
 * normal, destroyed after clearEffectTime.
 */
using System.Collections;
using UnityEngine;

public class Pistol: Weapon, Helper.IFireable
{
    [SerializeField] private float dist = 100, dmg = 5, cycletime = 0.1f, impactForce = 5;
    [SerializeField] private bool isFullAuto = true;
    
    /// <summary>
    /// Assigned by PlayerWeaponsHolder when the pistol is picked up. The raycast in Shoot reads
    /// these transforms.
    /// </summary>
    [HideInInspector] public Transform shootingPoint, shootingDir;
    [SerializeField] private LayerMask mask;

    [SerializeField] private GameObject hitEffect;
    [SerializeField] private float clearEffectTime = 5;
    
    private bool canFire = true;

    [SerializeField] private AnimationClip[] chestShoot;
    [SerializeField] private Animator chestAnimator;
    
    [SerializeField] private AnimationClip[] weaponShoot;
    [SerializeField] private Animator weaponAnimator;

    public void Fire(bool isOnKeyDown)
    {
        if (!canFire)
            return;

        // Semi-auto pistols accept only the key-down call, so holding the key fires once.
        if (!isFullAuto && !isOnKeyDown)
            return;
        
        // Cleared before shooting, so repeated calls return early until CanFireReset runs.
        canFire = false;
        
        Shoot();
        StartCoroutine(CanFireReset());
    }

    private void Shoot()
    {
        if (chestAnimator != null && chestShoot != null)
        {
            // Rebind resets the chest animator's state, so the randomly chosen clip starts from
            // its beginning.
            chestAnimator.Rebind();
            // Random.Range with ints excludes the upper bound, so the index stays in [0, Length).
            chestAnimator.Play(chestShoot[Random.Range(0, chestShoot.Length)].name);
        }

        if (weaponAnimator != null && weaponShoot != null)
            weaponAnimator.Play(weaponShoot[Random.Range(0, weaponShoot.Length)].name);
        
        RaycastHit2D hit = Helper.FastRaycast(shootingPoint, shootingDir, dist, mask);

        if (hit.collider != null)
        {
            Health h = hit.collider.gameObject.GetComponent<Health>();
            Rigidbody2D rb = hit.collider.gameObject.GetComponent<Rigidbody2D>();

            if (h != null)
            {
                h.HP -= dmg;
            }

            if (rb != null)
            {
                Vector2 dir = Helper.CalculateDir(shootingPoint, shootingDir);
                Vector2 force = dir * impactForce;
                
                rb.AddForceAtPosition(force, hit.point);
            }
            
            Vector3 rotationByCollisionNormal = Vector3.zero;
        
            // Vector2.Angle is unsigned (0 to 180), so the sign comes from the normal's x. A
            // normal of (1,0) gives 90 × -1 = -90, which turns the effect's up axis to point
            // right.
            rotationByCollisionNormal.z = Vector2.Angle(new Vector2(0, 1), hit.normal) *
                                          (hit.normal.x >= 0 ? -1 : 1);

            GameObject hitEffectInstance = Instantiate(hitEffect, hit.point, Quaternion.Euler(rotationByCollisionNormal));
        
            Destroy(hitEffectInstance, clearEffectTime);
        }
    }

    private IEnumerator CanFireReset()
    {
        yield return new WaitForSeconds(cycletime);
        canFire = true;
    }
}
