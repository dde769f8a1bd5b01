using UnityEngine;

public class ZynoidSpawner : MonoBehaviour {
	
	public float spawnRate;				//the rate that zynoids spawn at
	public float difficultyRate;		//the rate that the difficulty increases over time
	public float difficultyMultiplier;	//the amount the difficulty increases by
	public float shooterRate;			//the amounth at which zynoid shooters spawn instead of normal zynoids
	
	public GameObject zynoid;
	public GameObject zynoidShooter;

	public float xMax;
	public float zMax;

    private float spawnTimer;           //use to count against spawn rate
    private float difficultyTimer;      //use to count against difficulty rate

    void Update () {
        spawnTimer = spawnTimer + Time.deltaTime;
        difficultyTimer = difficultyTimer + Time.deltaTime;
        // Range with ints excludes the upper bound, giving 0 to 10; values above shooterRate spawn
        // a shooter.
        int randomInt = Random.Range (0, 11);

		// spawn rate
		if (spawnTimer > spawnRate) {
			spawnTimer = 0;
			if (randomInt > shooterRate) {
				Instantiate (zynoidShooter, transform.position, transform.rotation);
			} else {
				Instantiate (zynoid, transform.position, transform.rotation);
			}
		} 

		//difficulty rate
		if (difficultyTimer > difficultyRate) {
			difficultyTimer=0;
			// A multiplier below 1 shortens the gap, e.g. 0.9 turns a 5 second rate into 4.5.
			spawnRate = difficultyMultiplier*spawnRate;
		}

		// The spawner jumps to a random point within the x and z bounds every frame, so each spawn
		// lands somewhere new.
		transform.position = new Vector3 (Random.Range (-xMax,xMax), transform.position.y,Random.Range (-zMax,zMax));
	}
}
