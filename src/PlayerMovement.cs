/*
 * Moves the player's CharacterController each frame, reading horizontal input differently on the
 * ground and in the air, then applying jumps, glide or normal gravity, and the move. On the ground
 * it rebuilds horizontal velocity from input and eases toward it. In the air it steers with
 * separate easing and keeps the vertical speed carried over from earlier frames. Health drops
 * through PlayerDamage messages.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	public float speed =6.0f;
	public float jumpSpeed = 8.0f;
	public float gravityConstant=20.0f;
	public float airAccel=0.5f;
	public float groundAccel=0.2f;
	
	public int maxJumps=1;
	public bool canGlide = false;
	public float health;

	public string gameOverScreen;

	private int currentJumps=0;
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirectionOld = Vector3.zero;
	private Vector3 moveDirectionGroundOld = Vector3.zero;
	private float gravity=20f;

	void  Update ()  {
		CharacterController controller = GetComponent<CharacterController>();
		if (controller.isGrounded) {
			//Player is grounded
			currentJumps=0;
			gravity=gravityConstant;
			moveDirectionGroundOld=moveDirection;
			moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			moveDirection = transform.TransformDirection(moveDirection);
			if (moveDirection.magnitude>1){
				// Diagonal input such as (1,0,1) has a magnitude of about 1.41, so scaling by
				// 0.707 brings it back to about 1.
				moveDirection*=0.707f;
			}
			moveDirection *= speed;
			//do some movement smoothing
			moveDirection.x=Mathf.Lerp(moveDirectionGroundOld.x, moveDirection.x, groundAccel);
			moveDirection.z=Mathf.Lerp(moveDirectionGroundOld.z, moveDirection.z, groundAccel);

			//Stick to ground code, detects raycast 
			Vector3 down = transform.TransformDirection(Vector3.up * -1);
			Vector3 rayStart = new Vector3(transform.position.x, transform.position.y - controller.height / 2, transform.position.z);
			if (Physics.Raycast(rayStart, down, 1.0f)) {
				// While ground lies within 1 unit below the controller's base, a large downward
				// speed keeps it pressed onto the surface.
				moveDirection.y -= 100.0f;
			}
		} else {
			//Player is NOT grounded
			moveDirectionOld=moveDirection;
			moveDirection = new Vector3(Input.GetAxis("Horizontal"), moveDirection.y, Input.GetAxis("Vertical"));
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection.x *= speed;
			moveDirection.z *= speed;
			//do some movement smoothing
			moveDirection.x=Mathf.Lerp(moveDirectionOld.x, moveDirection.x, airAccel);
			moveDirection.z=Mathf.Lerp(moveDirectionOld.z, moveDirection.z, airAccel);
		}

		//gliding variables
		float glidingForce = gravityConstant/(2+Input.GetAxis("Vertical")*speed);
		
		//jumping
		if (Input.GetButtonDown ("Jump") && currentJumps < maxJumps){
			// currentJumps resets only on the ground, so maxJumps 2 gives one extra jump in the
			// air.
			moveDirection.y = jumpSpeed;
			currentJumps++;
		}

		//gliding
		if (Input.GetButton ("Jump") && currentJumps == maxJumps && moveDirection.y <=0 && Input.GetAxis("Vertical") >=0 && canGlide){
			//changing to glide equation
			gravity = glidingForce;
		}else{
			//normal gravity
			gravity = gravityConstant;
		}
		
		// Gliding gravity is gravityConstant/(2+vertical*speed): with 20 and speed 6, full forward
		// input gives 2.5 instead of 20.
		moveDirection.y -= gravity * Time.deltaTime;
		controller.Move(moveDirection * Time.deltaTime);
	}
	
	void PlayerDamage(float mobDamage){
		health = health -mobDamage;
		Debug.Log(health);
		if (health <= 0) {
			Application.LoadLevel (gameOverScreen);
		}
	}
}
