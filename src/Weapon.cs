/*
 * Holds a weapon's settings: which wrist holds it, the chest animation type to use, its icon and
 * its owning holder.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public bool isLeftWirst;
    [HideInInspector]public PlayerWeaponsHolder plrWeaponsHolder;
    [SerializeField][Tooltip("Chest will use this anim type animations in chest animator")]
    public Helper.WeaponHoldAnimType chestAnimationsType;
    [SerializeField]
    private Sprite icon;
}
