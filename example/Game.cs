// The start: builds the levels from the real scripts as the editor would, then plays typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Game {
	const string Usage = "usage: FRAMES [AXIS=VALUE]... [BUTTON]..., e.g. 25 Vertical=1 Jump Fire0";

	public static void Main() {
		// Build must run first, since it loads the Title level; each input line then plays its
		// frames and prints one line of state, until standard input ends.
		Build();
		string line;
		while ((line = Console.ReadLine()) != null) Console.WriteLine(Play(line));
	}

	public static void Build() {
		// Each level is a builder that Engine.Load runs on an emptied scene: Title leads to Arena,
		// and GameOver leads back to Title.
		Engine.levels["Title"] = () => Screen("Arena");
		Engine.levels["GameOver"] = () => Screen("Title");
		Engine.levels["Arena"] = Arena;
		Engine.Load("Title");
	}

	static void Screen(string next) {
		LoadLevelOnAnyKey screen = new GameObject("Screen").AddComponent<LoadLevelOnAnyKey>();
		screen.levelName = next;
		screen.timerLimit = 0.5f;
	}

	static void Arena() {
		Physics.IgnoreLayerCollision(8, 9);		// the player and its laser bolts
		Physics.IgnoreLayerCollision(10, 11);	// the zynoids and their bullets
		// Play and the tests find the player by this tag; with height 1 its foot sits on the floor
		// when it is at y = 0.5.
		GameObject player = new GameObject("Player") { tag = "Player", layer = 8 };
		player.transform.position = new Vector3(0, 0.5f, -20);
		player.AddComponent<CharacterController>().height = 1;
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		movement.health = 10;
		movement.maxJumps = 2;
		movement.canGlide = true;
		movement.gameOverScreen = "GameOver";
		Child("Gun", player, new Vector3(0.3f, 0, 0.5f));
		GameObject camera = Child("Camera", player, new Vector3(0, 0.2f, 0));
		// A child adds its localPosition to its parent's position, so the Targeter sits 20 ahead
		// of the camera, which sits 0.2 above the player.
		Child("Targeter", camera, new Vector3(0, 0, 20));

		GunShooty gun = camera.AddComponent<GunShooty>();
		gun.fireRate = 0.2f;
		// Every bit is set except bit 9, the bolts' layer: ~(1 << 9) = ~512 = -513.
		gun.layerMask = ~(1 << 9);
		BoltDestroy bolt = Prefab<BoltDestroy>("LaserBolt", 9);
		bolt.boltTime = 2;
		// The gun is handed the prefab's Rigidbody, not an object in the scene.
		gun.laserBolt = bolt.GetComponent<Rigidbody>();
		MobBullet bullet = Prefab<MobBullet>("MobBullet", 11);
		bullet.boltTime = 3;

		Zynoid zynoid = Prefab<Zynoid>("Zynoid", 10);
		zynoid.health = 6;
		zynoid.hopVelocity = 4;
		zynoid.hopRate = 1;
		zynoid.hopHeight = 1;
		zynoid.mobDamage = 1;
		ZynoidShooter shooter = Prefab<ZynoidShooter>("ZynoidShooter", 10);
		shooter.health = 9;
		shooter.hopVelocity = 4;
		shooter.hopRate = 2;
		shooter.hopHeight = 1;
		shooter.mobDamage = 1;
		shooter.shootRate = 3;
		shooter.bulletSpeed = 10;
		shooter.mobShot = bullet.GetComponent<Rigidbody>();

		ZynoidSpawner spawner = new GameObject("Spawner").AddComponent<ZynoidSpawner>();
		spawner.transform.position = new Vector3(0, 0.5f, 0);
		spawner.spawnRate = 4;
		spawner.difficultyRate = 20;
		spawner.difficultyMultiplier = 0.9f;
		spawner.shooterRate = 7;
		spawner.zynoid = zynoid.gameObject;
		spawner.zynoidShooter = shooter.gameObject;
		spawner.xMax = 4;
		spawner.zMax = 15;
	}

	static GameObject Child(string name, GameObject parent, Vector3 offset) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = offset;
		return child;
	}

	// A prefab, out of the scene: the zynoids (layer 10) fall, bolts and bullets fly level.
	static T Prefab<T>(string name, int layer) where T : MonoBehaviour, new() {
		GameObject prefab = new GameObject(name) { layer = layer };
		// The GameObject constructor adds every object to Engine.objects, so removing it here
		// keeps the prefab out of Frame's updates and physics and out of Count; copies made by
		// Instantiate are in the scene.
		Engine.objects.Remove(prefab);
		// Gravity is on only for layer 10, the zynoids.
		prefab.AddComponent<Rigidbody>().useGravity = layer == 10;
		return prefab.AddComponent<T>();
	}

	public static int Count<T>() where T : Component {
		// Only objects in the scene are counted, so prefabs never are.
		return Engine.objects.FindAll(o => o.GetComponent<T>() != null).Count;
	}

	// Runs FRAMES frames of 0.02 s with the axes and buttons named held, all pressed on the first frame.
	public static string Play(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Dictionary<string, float> axes = new Dictionary<string, float>();
		HashSet<string> held = new HashSet<string>();
		int frames;
		// FRAMES must be a whole number of at least 1: "0 Jump" or "Jump" returns Usage and leaves
		// Input untouched.
		if (words.Length == 0 || !int.TryParse(words[0], out frames) || frames < 1) return Usage;
		foreach (string word in words[1..]) {
			string[] pair = word.Split('=');
			float value;
			// A word without '=' is a held button and "Vertical=1" sets an axis; "a=1=2" or
			// "Vertical=x" returns Usage.
			if (pair.Length == 1) held.Add(word);
			else if (pair.Length == 2 && float.TryParse(pair[1], CultureInfo.InvariantCulture, out value)) axes[pair[0]] = value;
			else return Usage;
		}
		// Input is replaced whole, so anything not named on this line is released.
		Input.axes = axes;
		Input.held = held;
		// Engine.Frame clears down at the end of each frame, so these presses count only on the
		// first frame.
		Input.down.UnionWith(held);
		Input.down.UnionWith(axes.Keys);
		// 50 frames make one second.
		for (int i = 0; i < frames; i++) Engine.Frame(0.02f);

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// This is empty when no player is in the scene, as on Title and GameOver.
		string state = player == null ? "" : " player " + player.transform.position + " health " + player.GetComponent<PlayerMovement>().health;
		// The level name comes first, then the number of scene objects that carry each script.
		return Engine.level + state + " zynoids " + Count<Zynoid>() + " shooters " + Count<ZynoidShooter>() + " bolts " + Count<BoltDestroy>() + " bullets " + Count<MobBullet>();
	}
}
