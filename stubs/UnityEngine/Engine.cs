// A stand-in for the Unity engine, not Unity: objects and their components, the host's frame loop and
// levels, and a plain physics of spheres over a floor at y = 0.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		// Copies the object and its components' fields into the scene; returns the copy of original.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			Object result = copy;
			// Only the object's own components are copied, shallowly by MemberwiseClone, and none
			// of its child objects, unlike Unity, which clones the whole hierarchy under the
			// original.
			foreach (Component part in source.components.FindAll(part => !(part is Transform))) {
				Component clone = (Component)part.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				if (part == original) result = clone;
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return result;
		}

		/// <summary>
		/// Only a GameObject is accepted here: a component throws an InvalidCastException, while
		/// Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }
	}

	// A new GameObject is in the scene.
	public class GameObject : Object {
		public string name, tag;
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T part = new T { gameObject = this };
			components.Add(part);
			return part;
		}

		public T GetComponent<T>() where T : Component { return (T)components.Find(part => part is T); }
		public bool CompareTag(string tag) { return this.tag == tag; }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.objects.Find(o => o.CompareTag(tag)); }
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		// Calls the named method, private ones too, on each component that has it.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			// The options are ignored: unlike Unity with RequireReceiver, nothing is reported when
			// no component has the method.
			foreach (Component part in gameObject.components.ToArray()) part.Call(methodName, value);
		}

		internal void Call(string methodName, params object[] args) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class MonoBehaviour : Component { internal bool started; }

	// A child keeps its localPosition from its parent; rotations are not handed down.
	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 forward { get { return rotation.Rotate(new Vector3(0, 0, 1)); } }
		public Vector3 TransformDirection(Vector3 direction) { return rotation.Rotate(direction); }
		public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position); }
		public Transform Find(string name) { return Engine.objects.Find(o => o.transform.parent == this && o.name == name)?.transform; }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + (mode == ForceMode.Impulse ? force * (1 / mass) : force); }
	}

	public class CharacterController : Component {
		public float height = 2;
		public bool isGrounded;

		// Stops where its foot meets the floor.
		public void Move(Vector3 motion) {
			Vector3 position = transform.position + motion;
			isGrounded = position.y <= height / 2;
			if (isGrounded) position.y = height / 2;
			transform.position = position;
		}
	}

	public class Collision {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Engine {
		const float BodyRadius = 0.5f;

		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string level;
		internal static string levelToLoad;
		internal static List<GameObject> doomed = new List<GameObject>();
		static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

		// Replaces the scene with the one that the level's builder makes.
		public static void Load(string name) {
			if (!levels.ContainsKey(name)) {
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: no such level");
				return;
			}
			objects.Clear();
			contacts.Clear();
			level = name;
			levels[name]();
		}

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			foreach (GameObject o in objects.ToArray())
				foreach (Component part in o.components.ToArray()) {
					if (!(part is MonoBehaviour script)) continue;
					if (!script.started) script.Call("Start");
					script.started = true;
					script.Call("Update");
				}

			// Bodies move after every Update in the same frame, unlike Unity, which steps physics
			// in FixedUpdate before Update.
			foreach (GameObject o in objects) {
				Rigidbody body = o.GetComponent<Rigidbody>();
				if (body == null) continue;
				if (body.useGravity) body.velocity.y -= 9.81f * deltaTime;
				Vector3 position = o.transform.position + body.velocity * deltaTime;
				if (position.y < BodyRadius) {
					position.y = BodyRadius;
					body.velocity = Vector3.zero;
				}
				o.transform.position = position;
			}

			List<GameObject> spheres = objects.FindAll(o => Radius(o) > 0);
			HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
			foreach (GameObject a in spheres)
				foreach (GameObject b in spheres.GetRange(0, spheres.IndexOf(a)))
					if (!Physics.ignored.Contains((a.layer, b.layer)) && (a.transform.position - b.transform.position).magnitude < Radius(a) + Radius(b)
						&& touching.Add((a, b)) && !contacts.Contains((a, b))) {
						a.transform.SendMessage("OnCollisionEnter", new Collision { gameObject = b }, 0);
						b.transform.SendMessage("OnCollisionEnter", new Collision { gameObject = a }, 0);
					}
			contacts = touching;

			objects.RemoveAll(doomed.Contains);
			doomed.Clear();
			Input.down.Clear();
			string next = levelToLoad;
			levelToLoad = null;
			if (next != null) Load(next);
		}

		// Objects with a Rigidbody or a CharacterController are spheres; the others have radius 0.
		internal static float Radius(GameObject o) {
			CharacterController controller = o.GetComponent<CharacterController>();
			return controller != null ? controller.height / 2 : o.GetComponent<Rigidbody>() == null ? 0 : BodyRadius;
		}
	}

	public static class Physics {
		internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { ignored.UnionWith(new[] { (layer1, layer2), (layer2, layer1) }); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, -1);
		}

		// The nearest hit on the floor (layer 0) or on a sphere that the ray starts outside.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			Vector3 d = ray.direction;
			float nearest = d.y < 0 && ray.origin.y >= 0 && (layerMask & 1) != 0 ? ray.origin.y / -d.y : float.MaxValue;
			foreach (GameObject o in Engine.objects) {
				float r = Engine.Radius(o);
				Vector3 centre = o.transform.position - ray.origin;
				float along = Vector3.Dot(centre, d), apart = Vector3.Dot(centre, centre) - along * along;
				if (r > 0 && centre.magnitude > r && along > 0 && apart <= r * r && (layerMask & 1 << o.layer) != 0)
					nearest = Math.Min(nearest, along - MathF.Sqrt(r * r - apart));
			}
			hit = new RaycastHit { point = ray.origin + d * nearest };
			return nearest <= maxDistance;
		}
	}
}
