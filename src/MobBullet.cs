using UnityEngine;

public class MobBullet : MonoBehaviour {
	
	public float boltTime;
	float timer;
	public float mobDamage=3;
	
	//the laser bolt will destroy itself 
	void Update()  {
		timer = timer + Time.deltaTime;
		if (timer > boltTime) {
			Destroy (gameObject);
		}
	}  
	
	//stopping the laserBolt
	void OnCollisionEnter (Collision collision){
		// The hit object needs a PlayerDamage method to lose health; anything else only destroys
		// the bullet.
		collision.transform.SendMessage ("PlayerDamage", mobDamage, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
