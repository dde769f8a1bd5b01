/*
 * Hops toward the Player-tagged object: once more than hopRate seconds have passed and its
 * Rigidbody is at rest, it applies an impulse along hopDir. Damage messages lower health and
 * destroy it at zero, and touching the player sends PlayerDamage.
 */
using UnityEngine;

public class Zynoid : MonoBehaviour {

	public float health;
	public float hopVelocity;
	public float hopRate;
	public float hopHeight;
	public float mobDamage;

	public Rigidbody rigidBody;

	private GameObject player;
	private float timer;

	void Awake () {
	}

	void Start () {
		rigidBody = GetComponent<Rigidbody> ();
	}

	void Update () {
		//player
		if (player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
		}
		Vector3 target = player.transform.position;
		
		//jump direction
		Vector3 pos = transform.position;
			
		Vector3 dir = new Vector3 (target.x - pos.x, hopHeight, target.z - pos.z);
		// Only x and z are normalized while y stays hopHeight, so a player 3 units away on x with
		// hopHeight 1 gives about (0.95, 1, 0).
		Vector3 hopDir = new Vector3 (dir.normalized.x, hopHeight, dir.normalized.z);
		
		//hopping code
		timer = timer + Time.deltaTime;
		if (timer > hopRate) {
			if (rigidBody.velocity.magnitude == 0) {
				rigidBody.AddForce(hopDir * hopVelocity, ForceMode.Impulse);
				timer=0;
			}
		}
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
			Debug.Log ("player hit");
		}
	}
}
