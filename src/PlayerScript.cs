/*
 * Drives a lane-based runner character each frame. It reads arrow or WASD keys, builds a forward
 * move vector from the current speed, applies gravity unless the jetpack is enabled, and eases the
 * character sideways toward the x position of the current lane. UpSwiped, DownSwiped, LeftSwiped
 * and RightSwiped are the actions shared by the keyboard and the swipe handler. They only change
 * state that Update then consumes, such as currentLane, moveDirection.y, gravity and the jump
 * flags. Its settings are read from GameManager.instance, which must already be set when Start
 * runs.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so that SwipeControl can reach the swipe actions; if several instances exist,
	/// the last Awake to run wins.
	/// </summary>
	public static PlayerScript instance;
	
	private Transform myTransform;

	public GameObject playerFBX;
	
	public GameObject magnetObject;
	public GameObject jetPackObject;
	
	public CharacterController controller;
	private float speed;

	public bool isGrounded;
	
	/// <summary>
	/// Index into GameManager.instance.lanePositions; the lane checks in the swipe actions keep it
	/// between 0 and 2, and it starts in the middle lane.
	/// </summary>
	internal int currentLane = 1;
	internal int previousLane;

	internal float baseHeight;
	internal int isJetPackActive;
	

	internal float speedBoostDueToJetPack = 1;
	
	internal bool isRolling;
	
	public Vector3 moveDirection = Vector3.zero;
	public float yPos;
	private float gravity;
	
	public GameObject dog;
	
	internal bool hasJumpedFromGround;

	void Awake ()
	{
		instance = this;
		myTransform = transform;
	}
	
	void Start ()
	{
		magnetObject.SetActive(false);
		jetPackObject.SetActive(false);
		
		previousLane = currentLane;
		
		gravity = GameManager.instance.gravity;
		
		// Default the speed to the starting speed.
		speed = GameManager.instance.playerStartSpeed;
	}

	void Update()
	{
		// Keyboard input is handled before the game-state check below, so key presses trigger the
		// actions even when the game is not in play.
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
			LeftSwiped();
		else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
			RightSwiped();
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
			UpSwiped();
		else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
			DownSwiped();
		
		if (Game.gameState != Game.GameState.Playing)
			return;
		
        isGrounded = controller.isGrounded;
		
		if (controller.isGrounded || PlayerPowerManager.instance.isJetpackEnabled)
			baseHeight = myTransform.position.y;
		

		// While grounded, the velocity is rebuilt every frame from speed, except on the frame a
		// jump was set, so the vertical speed from UpSwiped survives into this frame's Move.
		if (controller.isGrounded && !jumpJustPressed)
		{
			moveDirection = new Vector3(0, isJetPackActive * 0.4f * speedBoostDueToJetPack, 1 * speedBoostDueToJetPack);
			moveDirection = myTransform.TransformDirection(moveDirection);
			moveDirection *= speed;
		}

		jumpJustPressed = false;

		if (!PlayerPowerManager.instance.isJetpackEnabled)
			moveDirection.y -= gravity * Time.deltaTime;

		// Caps the fall speed at 80 units per second downward, which bounds the drop even under
		// the boosted gravity of a mid-air roll.
		moveDirection.y = Mathf.Max(-80, moveDirection.y);
		yPos = moveDirection.y;
		
		// Move the character.
		controller.Move(moveDirection * Time.deltaTime);
		
		// Lane changing.
		myTransform.position = Vector3.MoveTowards(myTransform.position,
		                                              new Vector3(GameManager.instance.lanePositions[currentLane], myTransform.position.y, myTransform.position.z),
		                                              GameManager.instance.playerLeftRightSpeed * Time.deltaTime);

		// Clamp the character's y position before and after jetpacking.
		myTransform.position = new Vector3(myTransform.position.x, Mathf.Clamp(myTransform.position.y, 0, GameManager.instance.jetPackHeight), myTransform.position.z);
		

		// Landing after a jump restores normal gravity. The run animation is played here only if
		// gravity was not changed by a mid-air DownSwiped, which schedules its own run animation.
		if (hasJumpedFromGround && controller.isGrounded)
		{
			print ("Has Touched Ground");
			hasJumpedFromGround = false;
			if (gravity == GameManager.instance.gravity)
				PlayerAnimationController.instance.PlayRunAnimation();
			GameObject.Find("Dog").GetComponent<Animator>().SetBool("Jump", false);
			PlayerPowerManager.instance.isJetPackJustTurnedOff = false;
			gravity = GameManager.instance.gravity;
		}
	}
	bool jumpJustPressed;
	internal void UpSwiped()
	{
		if (!controller.isGrounded)
			return;
		
		SoundFxManager.instance.jumpSound.Play();

		
		jumpJustPressed = true;

		moveDirection.y = GameManager.instance.jumpHeight;

		GameObject.Find("Dog").GetComponent<Animator>().SetBool("Jump", true);

		// Stops a run animation queued by a roll or a lane step so that it does not cut off the
		// jump.
		PlayerAnimationController.instance.CancelInvoke("PlayRunAnimation");
		playerFBX.animation.Play("Jump");

		
		hasJumpedFromGround = true;
	}

	internal void DownSwiped()
	{
		if (playerFBX.animation.IsPlaying("Flying") || PlayerPowerManager.instance.isJetPackJustTurnedOff)
			return;

		SoundFxManager.instance.jumpSound.Play();

		if (!controller.isGrounded)
		{
			// A roll while airborne forces a fast drop, and the landing branch in Update restores
			// normal gravity.
			gravity = 1000;
		}

		isRolling = true;
		
		
		GameObject.Find("Dog").GetComponent<Animator>().SetBool("Slide", true);
		playerFBX.animation.Play("Roll");
		// Clears the dog's Slide flag after half a second; the player's run animation follows at
		// 0.7 seconds and replaces any run animation already queued.
		Invoke("PlayRun", 0.5f);
		
		PlayerAnimationController.instance.CancelInvoke("PlayRunAnimation");
		PlayerAnimationController.instance.Invoke("PlayRunAnimation", 0.7f);
	}

	void PlayRun()
	{
		GameObject.Find("Dog").GetComponent<Animator>().SetBool("Slide", false);
	}
	
	internal void RightSwiped()
	{
		// We can't go right anymore.
		if (currentLane == 2)
			return;
		
		SoundFxManager.instance.jumpSound.Play();

		previousLane = currentLane;
		// Increment our lane.
		currentLane += 1;
		
		// Uses the grounded state from the last Update, so lane changes in mid-air move the
		// character without the step animation.
		if (isGrounded)
		{
			playerFBX.animation.Play("StepRight");
			PlayerAnimationController.instance.Invoke("PlayRunAnimation", 0.2f);
		}
	}
	
	internal void LeftSwiped()
	{
		// We can't go left anymore.
		if (currentLane == 0) return;
		
		SoundFxManager.instance.jumpSound.Play();

		previousLane = currentLane;
		// Decrement our lane.
		currentLane -= 1;
		
		if (isGrounded)
		{
			playerFBX.animation.Play("StepLeft");
			PlayerAnimationController.instance.Invoke("PlayRunAnimation", 0.2f);
		}
	}
}
