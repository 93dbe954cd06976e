/*
 * On the interact key, casts a ray from a start point towards a direction point. If the first hit
 * within range carries a Weapon, the weapon holder tries to pick it up; if it carries a Door, the
 * door opens for this player.
 */
using UnityEngine;

public class InteractAbility : MonoBehaviour {
    [SerializeField] [Header("Setup")]
    private KeyCode interact = KeyCode.F;
    [SerializeField]
    private Transform rayStartPoint;
    [SerializeField]
    private Transform rayDirPoint;
    [SerializeField]
    private float dist;
    [SerializeField]
    private LayerMask mask;
    [SerializeField] [Header("Ref")]
    private PlayerWeaponsHolder plrWeaponsHolder;
    [SerializeField]
    private GameObject player;
    void Update () {
        if (Input.GetKeyDown(interact)) {
            Interact();
        }
    }

    private void Interact() {
        RaycastHit2D hit = Helper.FastRaycast(rayStartPoint, rayDirPoint, dist, mask);
        if(hit.collider != null) {
            // Weapon is checked first, so an object carrying both components is only picked up.
            if(hit.collider.gameObject.GetComponent<Weapon>() != null) {
                plrWeaponsHolder.TryPickUpWeapon(hit.collider.gameObject.GetComponent<Weapon>());
            }else if(hit.collider.gameObject.GetComponent<Door>() != null) {
                hit.collider.gameObject.GetComponent<Door>().Open(player);
            }
        }
    }
}
