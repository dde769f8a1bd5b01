/*
 * Loads levelName on any fresh key press, but only once more than timerLimit seconds have passed.
 */
using UnityEngine;

public class LoadLevelOnAnyKey : MonoBehaviour {
	public string levelName;
	public float timerLimit;
	float timer;

	void Update () {
		timer = timer + Time.deltaTime;
		if (Input.anyKeyDown == true && timer > timerLimit) {
			Application.LoadLevel(levelName);
		}
	}
}
