using UnityEngine;

public class BoltDestroy : MonoBehaviour {

	public float boltTime;
	float timer;
	public float boltDamage=3;

	//the laser bolt will destroy itself 
	void Update()  {
		timer = timer + Time.deltaTime;
		// Lifetime in seconds; a bolt that hits nothing is removed once it has lived longer than
		// boltTime.
		if (timer > boltTime) {
			Destroy (gameObject);
		}
	}  

	//stopping the laserBolt
	 void OnCollisionEnter (Collision collision){
		// Only objects with a Damage method take harm; DontRequireReceiver lets bolts hit walls
		// without errors.
		collision.transform.SendMessage ("Damage", boltDamage, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	} 
}
