/*
 * A shooting variant of the hopping enemy. Each Update it finds the Player-tagged object, fires
 * mobShot at it every shootRate seconds, turns about the vertical axis to face it, and hops when
 * its Rigidbody is at rest. Damage and player contact use the same messages as the plain hopper.
 */
using UnityEngine;

public class ZynoidShooter : MonoBehaviour {
	
	public float health;
	public float hopVelocity;
	public float hopRate;
	public float hopHeight;
	public float mobDamage;
	public float shootRate;
	public float bulletSpeed;
	
	public Rigidbody rigidBody;
	public Rigidbody mobShot;
	
	private GameObject player;
	private float timer;
	private float shootTimer;
	
	private Vector3 target;
	
	void Start () {
		rigidBody = GetComponent<Rigidbody> ();
	}
	
	void Update () {
		//player
		if (player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
		}
		
		//jump direction
		Vector3 pos = transform.position;
		
		// target is refreshed only further down, so the hop aims at the player's position from the
		// previous frame.
		Vector3 dir = new Vector3 (target.x - pos.x, hopHeight, target.z - pos.z);
		Vector3 hopDir = new Vector3 (dir.normalized.x, hopHeight, dir.normalized.z);
		
		//hopping code
		timer = timer + Time.deltaTime;
		shootTimer = shootTimer + Time.deltaTime;

		//shooting
		target = player.transform.position;
		if (shootTimer >= shootRate) {
			mobFire ();
		}
		// Turns only around the vertical axis to face the player.
		transform.LookAt (new Vector3(target.x,transform.position.y,target.z));

		//mob movement
		if (timer > hopRate) {
			if (rigidBody.velocity.magnitude == 0) {
				rigidBody.AddForce(hopDir * hopVelocity, ForceMode.Impulse);
				timer=0;
			}
		}
	}

	void mobFire () {
		Rigidbody clone;
			clone = Instantiate(mobShot, transform.position, Quaternion.LookRotation(target-transform.position)) as Rigidbody;
			// VelocityChange ignores the shot's mass, so it gains bulletSpeed along its facing.
			clone.AddForce(clone.transform.forward * bulletSpeed, ForceMode.VelocityChange);
		shootTimer = 0;
	}
	
	void Damage (float gunDamage) {
		health = health-gunDamage;
		if (health <= 0) {
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter (Collision collision){
		if (collision.gameObject.CompareTag("Player")) { 
			collision.transform.SendMessage ("PlayerDamage", mobDamage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
