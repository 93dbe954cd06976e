/*
 * Groups references to the player's components so other scripts can reach them through one object.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameManager gameManager;
    public Health health;
    public PlayerMovement movement;
    public PlayerWeaponsHolder weapons;
    public CharacterController2D controller;
    public ChestAiming aiming;

    public Animator legsAnimator, chestAnimator;
}
