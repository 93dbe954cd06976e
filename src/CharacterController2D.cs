using UnityEngine;
using UnityEngine.Events;

public class CharacterController2D : MonoBehaviour
{
    [SerializeField]
    private Player player;
    [SerializeField]
    private float m_JumpForce = 400f;                          // Amount of force added when the player jumps.
    [Range(0, 1)][SerializeField]
    private float m_CrouchSpeed = .36f;                          // Amount of maxSpeed applied to crouching movement. 1 = 100%
    [Range(0, .3f)][SerializeField]
    private float m_MovementSmoothing = .05f;                   // How much to smooth out the movement
    [SerializeField]
    private bool m_AirControl = false;                          // Whether or not a player can steer while jumping;
    [SerializeField]
    private LayerMask m_WhatIsGround;                           // A mask determining what is ground to the character
    [SerializeField]
    private Transform m_GroundCheck1;                           // A position marking where to check if the player is grounded.
    [SerializeField]
    private Transform m_GroundCheck2;                           // A position marking where to check if the player is grounded.
    [SerializeField]
    private Transform m_CeilingCheck1;                          // A position marking where to check for ceilings
    [SerializeField]
    private Transform m_CeilingCheck2;                          // A position marking where to check for ceilings
    [SerializeField]
    private Collider2D m_CrouchDisableCollider;                 // A collider that will be disabled when crouching
    public bool m_FacingRight = true;                           // For determining which way the player is currently facing.
    bool m_Grounded;            // Whether or not the player is grounded.
    private Vector3 m_Velocity = Vector3.zero;
    private Rigidbody2D m_Rigidbody2D;
    private bool m_wasCrouching = false;

    private void Awake() {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate() {
        // The previous state is kept so that landing and leaving the ground can each be detected
        // once.
        bool wasGrounded = m_Grounded;
        m_Grounded = false;

        if (Physics2D.OverlapArea(m_GroundCheck1.position, m_GroundCheck2.position, m_WhatIsGround)) {
            m_Grounded = true;
            if (!wasGrounded) {
                // Plays once on the frame of landing.
                player.legsAnimator.Play("Legs_Fall");
            }
        }
        player.legsAnimator.SetBool("isGrounded", m_Grounded);
        // Stepping off a ledge and jumping both start the falling animation.
        if (wasGrounded && !m_Grounded) {
            player.legsAnimator.Play("Legs_Falling");
        }

    }


    public void Move(float move, bool crouch, bool jump) {
        if (!crouch) {
            // If the character has a ceiling preventing them from standing up, keep them crouching
            if (Physics2D.OverlapArea(m_CeilingCheck1.position, m_CeilingCheck2.position, m_WhatIsGround)) {
                // A crouch is forced while a ceiling overlaps, so letting go of the key cannot
                // stand the player up into geometry.
                crouch = true;
            }
        }
        player.legsAnimator.SetBool("isCrouching", crouch);
        player.chestAnimator.SetBool("isCrouching", crouch);
        //--only controll if grounded or airControl is turned on
        if (m_Grounded || m_AirControl) {

            // If crouching
            if (crouch) {
                if (!m_wasCrouching) {
                    m_wasCrouching = true;
                }

                // Reduce the speed by the crouchSpeed multiplier
                move *= m_CrouchSpeed;

                // Disable one of the colliders when crouching
                if (m_CrouchDisableCollider != null)
                    m_CrouchDisableCollider.enabled = false;
            } else {
                // Enable the collider when not crouching
                if (m_CrouchDisableCollider != null)
                    m_CrouchDisableCollider.enabled = true;

                if (m_wasCrouching) {
                    m_wasCrouching = false;
                }
            }

            // Move the character by finding the target velocity
            Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
            // And then smoothing it out and applying it to the character
            m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

            // If the input is moving the player right and the player is facing left...
            if (move > 0 && !m_FacingRight) {
                // ... flip the player.
                Flip();
            }
            // Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && m_FacingRight) {
                // ... flip the player.
                Flip();
            }
            // Gives +1 when moving the way the player faces, -1 when moving backward, and 0 when
            // still; the last factor is needed because Mathf.Sign(0) is 1.
            int moving = (int)(Mathf.Sign(move) * (m_FacingRight ? 1 : -1) * (move == 0 ? 0 : 1));
            player.legsAnimator.SetInteger("isRunning", moving);
            player.chestAnimator.SetInteger("Moving", moving);
        }
        // If the player should jump...
        if (m_Grounded && jump)
        {
            // Play Jump animation
            player.legsAnimator.Play("Legs_Jump");
            // Add a vertical force to the player.
            m_Grounded = false;
            // Applied as a one-step Force rather than an Impulse, so its strength depends on the
            // physics timestep and the body's mass.
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
        }
    }

    public void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;
        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        // Flipping the scale mirrors every child, including the aim bone and the ground and
        // ceiling check points.
        theScale.x *= -1;
        transform.localScale = theScale;
    }
}
