/*
 * Each test rebuilds the levels through Game.Build, loads a level, drives it with Game.Play lines
 * and then checks the player's position and health, counts of scripts in the scene and the
 * velocities of projectiles. The engine's state is static and shared, so the helpers look up the
 * player and scripts afresh after every load. Arena holds the spawner back and runs one frame, so
 * every script has had its Start before a test places mobs with Place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// One class, so that the tests run one at a time: each builds the levels through example/ and plays input.
public class GameTests {
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	static PlayerMovement Movement { get { return Player.GetComponent<PlayerMovement>(); } }
	static Vector3 Position { get { return Player.transform.position; } }

	static T Find<T>() where T : Component {
		// Prefabs are not in Engine.objects, so this finds the newest scene object with T, such as
		// the copy that Place has just made.
		return Engine.objects.FindLast(o => o.GetComponent<T>() != null).GetComponent<T>();
	}

	// The arena after its first frame, its spawner held back so that a test places the mobs.
	static void Arena() {
		Game.Build();
		Engine.Load("Arena");
		Find<ZynoidSpawner>().spawnRate = 1000;
		Game.Play("1");
	}

	// A mob from the spawner's prefabs, at rest x to the right of the player and z ahead.
	static T Place<T>(float x, float z) where T : Component {
		ZynoidSpawner spawner = Find<ZynoidSpawner>();
		GameObject prefab = typeof(T) == typeof(Zynoid) ? spawner.zynoid : spawner.zynoidShooter;
		// The copy enters the scene at the player's height, y = 0.5, where a body rests on the
		// floor.
		return ((GameObject)UnityEngine.Object.Instantiate(prefab, Position + new Vector3(x, 0, z), new Quaternion())).GetComponent<T>();
	}

	static void AssertFlies<T>(Vector3 direction) where T : Component {
		// Only directions are compared: a dot product of 1 to four places means the two are
		// parallel.
		Assert.Equal(1, Vector3.Dot(direction.normalized, Find<T>().GetComponent<Rigidbody>().velocity.normalized), 4);
	}

	[Fact]
	public void OnlyAKeyAfterTheTimerLoadsTheNextLevel() {
		Game.Build();
		Game.Play("1 Jump");
		// 30 frames are 0.6 s, past timerLimit 0.5, so the second Jump loads Arena where the first
		// did not.
		Game.Play("30");
		Assert.Equal("Title", Engine.level);
		Game.Play("1 Jump");
		Assert.Equal("Arena", Engine.level);
	}

	static Vector3 Walk(string line) {
		Arena();
		Vector3 start = Position;
		Game.Play(line);
		Assert.Equal(0.5f, Position.y);
		return Position - start;
	}

	[Fact]
	public void WalkingMovesThePlayerOnTheGroundAndDiagonalsAreNoFaster() {
		// 50 frames of 0.02 s are one second of walking.
		float forward = Walk("50 Vertical=1").z;
		Assert.InRange(forward, 5f, 6f);
		Assert.InRange(Walk("50 Vertical=1 Horizontal=1").magnitude, forward * 0.99f, forward * 1.01f);
	}

	[Fact]
	public void JumpingLiftsThePlayerUpToMaxJumpsTimes() {
		Arena();
		Game.Play("5 Jump");
		Assert.True(Position.y > 1);
		Game.Play("5 Jump");
		// This third press is past maxJumps 2; the 37 frames after it bring the player back to the
		// floor.
		Game.Play("1 Jump");
		Game.Play("37");
		Assert.Equal(0.5f, Position.y);
	}

	static float HeightAfterJumps(bool canGlide) {
		Arena();
		Movement.canGlide = canGlide;
		Game.Play("10 Jump");
		Game.Play("40 Jump");
		return Position.y;
	}

	[Fact]
	public void HoldingJumpAfterTheLastJumpGlidesOnlyWithCanGlide() {
		Assert.True(HeightAfterJumps(true) > HeightAfterJumps(false) + 0.5f);
	}

	[Fact]
	public void AHitThatTakesTheLastHealthLoadsGameOver() {
		Arena();
		Movement.health = 1;
		// At 0.8 apart, the player's radius of 0.5 and the zynoid's 0.5 overlap, so they collide
		// on the first frame.
		Place<Zynoid>(0, 0.8f);
		Game.Play("1");
		Assert.Equal("GameOver", Engine.level);
	}

	[Fact]
	public void FiringAtNothingShootsTowardTheTargeterAndRecoils() {
		Arena();
		GunShooty gun = Find<GunShooty>();
		gun.fireRate = 0;
		Vector3 start = Position, aim = gun.transform.Find("Targeter").position - Player.transform.Find("Gun").position;
		Game.Play("1 Fire0");
		AssertFlies<BoltDestroy>(aim);
		Assert.Equal(start.z - gun.recoil, Position.z, 4);
	}

	[Fact]
	public void TheBoltFliesTowardWhatTheCrosshairHits() {
		Arena();
		GunShooty gun = Find<GunShooty>();
		gun.fireRate = 0;
		Place<Zynoid>(0, 5);
		// The camera is 0.2 above the zynoid's centre, so the ray meets its sphere of radius 0.5
		// at 5 - √(0.25 - 0.04) ≈ 4.54 ahead.
		Vector3 hit = gun.transform.position + new Vector3(0, 0, 5 - MathF.Sqrt(0.25f - 0.04f));
		Game.Play("1 Fire0");
		AssertFlies<BoltDestroy>(hit - Player.transform.Find("Gun").position);
	}

	[Fact]
	public void HoldingFireShootsOneBoltPerFireRateThatLastsBoltTime() {
		Arena();
		Game.Play("45 Fire0");
		// 45 frames are 0.9 s at fireRate 0.2; the next 100 frames, 2 s, reach boltTime 2.
		Assert.Equal(4, Game.Count<BoltDestroy>());
		Game.Play("100");
		Assert.Equal(0, Game.Count<BoltDestroy>());
	}

	[Fact]
	public void BoltsDamageAZynoidUntilItGoes() {
		Arena();
		Find<GunShooty>().fireRate = 0;
		Zynoid zynoid = Place<Zynoid>(0, 5);
		Game.Play("1 Fire0");
		Game.Play("10");
		Assert.Equal(0, Game.Count<BoltDestroy>());
		// The zynoid's 6 health less one bolt's damage leaves 3, and the second bolt takes the
		// rest.
		Assert.Equal(3, zynoid.health);
		Assert.Equal(1, Game.Count<Zynoid>());
		Game.Play("1 Fire0");
		Game.Play("10");
		Assert.Equal(0, Game.Count<Zynoid>());
	}

	[Fact]
	public void AZynoidHopsToThePlayerAndHurtsIt() {
		Arena();
		Zynoid zynoid = Place<Zynoid>(0, 3);
		Game.Play("100");
		Assert.Equal(10 - zynoid.mobDamage, Movement.health);
	}

	[Fact]
	public void AZynoidDoesNotHopWhileItMoves() {
		Arena();
		Zynoid zynoid = Place<Zynoid>(0, 5);
		// Raised 2 above the floor, it is still falling when hopRate drops to 0.
		zynoid.transform.position = zynoid.transform.position + Vector3.up * 2;
		Game.Play("1");
		zynoid.hopRate = 0;
		Game.Play("5");
		Assert.Equal(0, zynoid.rigidBody.velocity.z);
	}

	[Fact]
	public void AShooterFacesThePlayerAndFiresAtIt() {
		Arena();
		Place<ZynoidShooter>(3, 4).shootRate = 0.3f;
		Game.Play("20");
		Assert.Equal(1, Game.Count<MobBullet>());
		// The shooter is 3 to the right and 4 ahead, so the player lies along (-3, 0, -4) from it.
		AssertFlies<MobBullet>(new Vector3(-3, 0, -4));
		Place<ZynoidShooter>(-4, 3).shootRate = 0;
		Game.Play("1");
		AssertFlies<MobBullet>(new Vector3(4, 0, -3));
	}

	[Fact]
	public void AMobBulletHurtsThePlayer() {
		Arena();
		Place<ZynoidShooter>(0, 3).shootRate = 0.3f;
		Game.Play("35");
		Assert.Equal(10 - 3, Movement.health);
	}

	[Fact]
	public void TheSpawnerSpawnsEverySpawnRateWithinItsBounds() {
		Arena();
		ZynoidSpawner spawner = Find<ZynoidSpawner>();
		spawner.spawnRate = 0.1f;
		// 50 frames are 1 s, which gives about 10 spawns at spawnRate 0.1.
		Game.Play("50");
		List<GameObject> mobs = Engine.objects.FindAll(o => o.GetComponent<Rigidbody>() != null);
		Assert.InRange(mobs.Count, 8, 10);
		Assert.All(mobs, o => Assert.True(Math.Abs(o.transform.position.x) <= spawner.xMax && Math.Abs(o.transform.position.z) <= spawner.zMax));
	}

	[Fact]
	public void TheSpawnerPicksAShooterOnlyAboveShooterRate() {
		Arena();
		ZynoidSpawner spawner = Find<ZynoidSpawner>();
		spawner.spawnRate = 0;
		spawner.shooterRate = 10;
		// With spawnRate 0 the test expects one mob each frame: 50 zynoids, then 50 shooters once
		// shooterRate drops below 0.
		Game.Play("50");
		spawner.shooterRate = -1;
		Game.Play("50");
		Assert.Equal(50, Game.Count<Zynoid>());
		Assert.Equal(50, Game.Count<ZynoidShooter>());
	}

	[Fact]
	public void DifficultyShortensTheSpawnRate() {
		Arena();
		ZynoidSpawner spawner = Find<ZynoidSpawner>();
		spawner.difficultyRate = 0.1f;
		spawner.difficultyMultiplier = 0.5f;
		Game.Play("5");
		// Arena set spawnRate to 1000; 5 frames are 0.1 s, one difficultyRate, so one
		// multiplication by 0.5 gives 500.
		Assert.Equal(500, spawner.spawnRate);
	}
}
