// A stand-in for the Unity engine, not Unity: values and small services that src/ and example/ call.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public static readonly Vector3 zero = new Vector3(0, 0, 0), up = new Vector3(0, 1, 0);
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + b * -1; }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public override string ToString() { return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})"); }
	}

	// Holds only the turn about the vertical axis: nothing here looks up or down.
	public struct Quaternion {
		float yaw;

		public static Quaternion LookRotation(Vector3 forward) {
			return new Quaternion { yaw = MathF.Atan2(forward.x, forward.z) };
		}

		internal Vector3 Rotate(Vector3 v) {
			float sin = MathF.Sin(yaw), cos = MathF.Cos(yaw);
			return new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit { public Vector3 point; }

	public struct LayerMask {
		public int value;

		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public enum SendMessageOptions { DontRequireReceiver }

	public enum ForceMode { Impulse, VelocityChange }

	public static class Mathf {
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>
		/// NextDouble is below 1, so max is never returned, unlike Unity's float Range, which
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time { public static float deltaTime; }

	public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }

	public static class Application {
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
	}

	// The host sets what is held and what is pressed this frame; mouse button n is "Fire" + n.
	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();

		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>
		/// The set value is returned at once, unlike Unity's GetAxis on keyboard axes, which moves
		/// toward it over time.
		/// </summary>
		public static float GetAxis(string name) { return axes.GetValueOrDefault(name); }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetMouseButton(int button) { return held.Contains("Fire" + button); }
	}
}
