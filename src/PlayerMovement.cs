using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	[SerializeField]
	private Player player;
	public float runSpeed = 40f;

	float horizontalMove = 0f;
	bool jump = false;
	bool crouch = false;

	//setup
	[SerializeField]
	private KeyCode i_walkRight;
	[SerializeField]
	private KeyCode i_walkLeft;
	[SerializeField]
	private KeyCode i_crouch;
	[SerializeField]
	private KeyCode i_jump;
	// Update is called once per frame
	void Update ()
	{
		// Right wins over left when both keys are held.
		if (Input.GetKey(i_walkRight))
		{
			horizontalMove = runSpeed;
		}
		else if (Input.GetKey(i_walkLeft))
		{
			horizontalMove = -runSpeed;
		}
		else
		{
			horizontalMove = 0;
		}
		// Jump and crouch keys are read in Update, because key-down events can fall between
		// physics steps.
		if (Input.GetKeyDown(i_jump))
		{
			jump = true;
		}
		if (Input.GetKeyDown(i_crouch))
		{
			crouch = true;
		} else if (Input.GetKeyUp(i_crouch))
		{
			crouch = false;
		}
	}

	void FixedUpdate()
	{
		// Move our character
		player.controller.Move(horizontalMove * Time.fixedDeltaTime, crouch, jump);
		// Walking applies to every step while its key is held, jump only to the first step;
		// crouch stays until the key is released.
		jump = false;
	}
}
