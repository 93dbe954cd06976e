/*
 * Reads keyboard input each frame to fire the current weapon, switch among up to four carried
 * weapons, or drop the current one. The currWeapon setter is the switching path used throughout.
 * It hides the old weapon, shows the new one, and resets the chest animator to the new weapon's
 * hold type. Picking up parents a weapon to a wrist, turns off its physics and hides it until
 * selected. Dropping undoes this and throws it.
 */
using System.Collections.Generic;
using MyBox;
using UnityEngine;

public class PlayerWeaponsHolder : MonoBehaviour
{
    [SerializeField] private Player player;

    /// <summary>
    /// Null until the first assignment, which is why the setter checks it before deactivating.
    /// </summary>
    private Weapon _currWeapon;
    [HideInInspector] public Weapon currWeapon
    {
        get => _currWeapon;
        set
        {
            if(_currWeapon != null) _currWeapon.gameObject.SetActive(false);
            // Assigning null selects handsWeapon instead.
            _currWeapon = value == null ? handsWeapon : value;
            _currWeapon.gameObject.SetActive(true);
            
            // The animator is rebound, given the weapon's hold type as an integer parameter, then
            // restarted from its "Buffer" state.
            player.chestAnimator.Rebind();
            player.chestAnimator.SetInteger("WeaponHoldAnimType", (int)_currWeapon.chestAnimationsType);
            player.chestAnimator.Play("Buffer");
        }
    }
    public List<Weapon> weaponsInHands;
    
    [Space(10)][Header("Input")]
    [SerializeField] private KeyCode
        fireKey = KeyCode.Space,
        weapon1 = KeyCode.Alpha1,
        weapon2 = KeyCode.Alpha2,
        weapon3 = KeyCode.Alpha3,
        weapon4 = KeyCode.Alpha4;

    [Space(5)][SerializeField] private KeyCode dropWeapon = KeyCode.C;
    [Space(10)][Header("Drop")]
    [SerializeField] private float dropForce;
    [SerializeField] private Transform weaponDropPoint;
    [SerializeField] private Transform weaponDropDir;

    [Space(10)][Header("Ref")]
    [SerializeField] private Transform leftWirst;
    [SerializeField] private Transform rightWirst;
    
    [Space(5)][SerializeField] private Weapon handsWeapon;
    
    [Space(5)][SerializeField] private Transform shootingPoint, shootingDir;

    private void Start()
    {
        // Unscaled time keeps chest animations running at normal speed when Time.timeScale
        // changes.
        player.chestAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
    private void Update()
    {
        // The else-if chain handles one action per frame. On the press frame only Fire(true) runs,
        // and later held frames send Fire(false). While fire is held, the slot and drop keys are
        // ignored.
        if (Input.GetKeyDown(fireKey))
        {
            if (currWeapon is Helper.IFireable fireable)
                fireable.Fire(true);
        }
        else if (Input.GetKey(fireKey))
        {
            if(currWeapon is Helper.IFireable fireable)
                fireable.Fire(false);
        }
        else if (Input.GetKeyDown(weapon1))
        {
            // The count check keeps the index in range; with two weapons, keys 3 and 4 do nothing.
            // Pressing the selected slot's key again returns to the hands.
            if (weaponsInHands.Count >= 1)
                currWeapon = currWeapon == weaponsInHands[0] ? handsWeapon : weaponsInHands[0];
        }
        else if (Input.GetKeyDown(weapon2))
        {
            if (weaponsInHands.Count >= 2)
                currWeapon = currWeapon == weaponsInHands[1] ? handsWeapon : weaponsInHands[1];
        }
        else if (Input.GetKeyDown(weapon3))
        {
            if (weaponsInHands.Count >= 3)
                currWeapon = currWeapon == weaponsInHands[2] ? handsWeapon : weaponsInHands[2];
        }
        else if (Input.GetKeyDown(weapon4))
        {
            if (weaponsInHands.Count >= 4)
                currWeapon = currWeapon == weaponsInHands[3] ? handsWeapon : weaponsInHands[3];
        }
        else if (Input.GetKeyDown(dropWeapon))
        {
            DropCurrWeapon();
        }
    }

    private void DropCurrWeapon()
    {
        if (currWeapon == null)
            return;
        
        // The hands weapon is never dropped or removed from the holder.
        if (currWeapon == handsWeapon)
            return;

        // The weapon is unparented first so the world position and rotation below are applied
        // directly.
        currWeapon.transform.SetParent(null);
        currWeapon.transform.position = weaponDropPoint.position;
        currWeapon.transform.rotation = weaponDropPoint.rotation;

        // A negative x scale is made positive, so the dropped weapon is not left mirrored.
        if (currWeapon.transform.localScale.x < 0)
        {
            Vector3 curLocSc = currWeapon.transform.localScale;
            curLocSc.x *= -1;
            currWeapon.transform.localScale = curLocSc;
        }
        
        Rigidbody2D rb = currWeapon.GetComponent<Rigidbody2D>();
        Collider2D[] cols = currWeapon.GetComponents<Collider2D>();

        // The weapon is detached and removed from the list before the switch, so its slot is
        // freed.
        currWeapon.plrWeaponsHolder = null;
        currWeapon.enabled = false;
        weaponsInHands.Remove(currWeapon);

        // A reference is kept because the setter below replaces currWeapon.
        var droppedWeapon = currWeapon;
        
        currWeapon = handsWeapon;
        // The setter deactivated the dropped weapon's GameObject, so it is reactivated to stay in
        // the world.
        droppedWeapon.gameObject.SetActive(true);
        
        if (rb != null)
        {
            rb.isKinematic = false;
            
            Vector2 dir = new(weaponDropDir.position.x, weaponDropDir.position.y);
            Vector2 from = new(weaponDropPoint.position.x, weaponDropPoint.position.y);
            // The direction runs from the drop point toward weaponDropDir, clamped to length at
            // most 1. Points 3 units apart give a full dropForce impulse; points 0.5 apart give
            // half.
            Vector2 force = Vector2.ClampMagnitude(dir - from, 1) * dropForce;
            
            rb.AddForce(force, ForceMode2D.Impulse);
        }

        if (cols != null)
        {
            foreach (Collider2D col in cols)
                col.enabled = true;
        }
    }
    
    public void TryPickUpWeapon(Weapon weapon)
    {
        if (weaponsInHands != null)
        {
            // Four matches the four slot keys handled in Update.
            if (weaponsInHands.Count >= 4)
                return;
        }
        
        Rigidbody2D rb = weapon.GetComponent<Rigidbody2D>();
        Collider2D[] cols = weapon.GetComponents<Collider2D>();

        if (rb != null)
        {
            // Kinematic with colliders off, the weapon follows the wrist without physics pushing
            // it.
            rb.isKinematic = true;
        }

        if (cols != null)
        {
            foreach (Collider2D col in cols)
                col.enabled = false;
        }

        Transform wirst = rightWirst;

        if (weapon.isLeftWirst)
            wirst = leftWirst;

        SpriteRenderer sr = weapon.GetComponent<SpriteRenderer>();
        
        if(sr != null)
            sr.sortingLayerName = "Player Middle";

        weapon.transform.SetParent(wirst);
        weapon.transform.position = wirst.position;

        Vector3 eulerAng = wirst.rotation.eulerAngles;
        // When the player faces left, 180 degrees is added to z so the weapon points the way the
        // player faces.
        eulerAng.z += player.controller.m_FacingRight ? 0 : 180;
        weapon.transform.rotation = Quaternion.Euler(eulerAng);

        // Pistols use the holder's shooting transforms for their raycast.
        if (weapon is Pistol p)
        {
            p.shootingPoint = shootingPoint;
            p.shootingDir = shootingDir;
        }

        weapon.plrWeaponsHolder = this;
        weaponsInHands.Add(weapon);
        
        // The new weapon stays hidden and is not selected until its slot key is pressed.
        // Re-enabling the component undoes the disable applied on drop.
        weapon.gameObject.SetActive(false);
        
        weapon.enabled = true;
    }
}
