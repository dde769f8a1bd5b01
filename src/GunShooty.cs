/*
 * Fires laser bolts from the parent's Gun object toward whatever this transform's center ray hits.
 * It fires at most once per fireRate seconds while the left mouse button is held, and pushes the
 * parent's CharacterController backward for each shot.
 */
using UnityEngine;

public class GunShooty : MonoBehaviour {
	public Rigidbody laserBolt;
	public float bulletSpeed = 50;
	public LayerMask layerMask = -1;
	
	public float fireRate;
	public float recoil = 0.1f;
	private float fireRateTimer;

	void Update () {
		// The timer keeps counting while idle, so the first click after a pause fires at once.
		fireRateTimer = fireRateTimer + Time.deltaTime;
		//firing the laser
		if (Input.GetMouseButton (0) && fireRateTimer >= fireRate) {
			GunFire ();
			GunRecoil();
			fireRateTimer = 0;
		}
	}

	void GunFire (){
		Transform targeter = transform.Find("Targeter");
		Transform player = transform.parent;
		Transform gun = player.Find ("Gun");
		Vector3 gunPos = gun.position;
		RaycastHit hit;
		
		Ray centerRay = new Ray(transform.position, transform.forward);
		// A mask of -1 tests all layers; without a hit within 100 units, the Targeter child's
		// position is aimed at instead.
		if(Physics.Raycast(centerRay, out hit, 100.0f, layerMask.value)) {
			Vector3 dir = hit.point - gunPos;
			Rigidbody clone;
			clone = Instantiate(laserBolt, gunPos, Quaternion.LookRotation(dir)) as Rigidbody;
			clone.AddForce(dir.normalized * bulletSpeed, ForceMode.Impulse);
		} else {
			Vector3 dir = targeter.position - gunPos;
			Rigidbody clone;
			clone = Instantiate(laserBolt, gunPos, Quaternion.LookRotation(dir)) as Rigidbody;
			clone.AddForce(dir.normalized * bulletSpeed, ForceMode.Impulse);
		}
	}

	void GunRecoil(){
		//pushing the player back against the aim
		transform.parent.GetComponent<CharacterController>().Move(transform.forward * -recoil);
	}
}
