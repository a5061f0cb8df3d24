// Stand-in for the Unity engine: objects, components, the frame loop and level loading. No physics, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object {
		public string name;

		/// <summary>
		/// Only the source's own components are copied, shallowly, and the copy is always active.
		/// Unity also copies child objects and keeps a clone of an inactive source inactive.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour m) m.started = false;
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy.components.Find(c => c.GetType() == original.GetType());
		}

		/// <summary>
		/// The object leaves the scene and gets OnDestroy at once. Unity destroys at the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(GameObject obj) {
			if (!Engine.objects.Remove(obj)) return;
			obj.destroyed = true;
			foreach (Component c in obj.components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, "OnDestroy");
		}

		public static void DontDestroyOnLoad(GameObject target) {
			target.kept = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed, kept;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

		public void SetActive(bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// A method name that no script has is ignored silently. Unity's default logs an error for
		/// a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, methodName, value);
		}

		public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(new Engine.Coroutine { owner = this, routine = routine });
		}
	}

	public static class Engine {
		internal class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float resumeAt;
		}

		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components)
					if (c is MonoBehaviour m) behaviours.Add(m);
			foreach (MonoBehaviour m in behaviours)
				if (!m.started && Runs(m)) {
					m.started = true;
					if (Call(m, "Start") is IEnumerator routine) m.StartCoroutine(routine);
				}
			foreach (MonoBehaviour m in behaviours)
				if (m.started && Runs(m)) Call(m, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (Time.time >= c.resumeAt) Step(c);
			foreach (MonoBehaviour m in behaviours)
				if (m.started && Runs(m)) Call(m, "LateUpdate");
			Input.keysUp.Clear();
		}

		static bool Runs(MonoBehaviour m) => m.enabled && m.gameObject.activeSelf && !m.gameObject.destroyed;

		internal static void Step(Coroutine c) {
			coroutines.Remove(c);
			if (c.owner.gameObject.destroyed || !c.routine.MoveNext()) return;
			c.resumeAt = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0f);
			coroutines.Add(c);
		}

		internal static object Call(object target, string methodName, object value = null) {
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static void Clear() {
			foreach (GameObject o in objects.ToArray()) Object.Destroy(o);
			coroutines.Clear();
		}
	}

	public static class Application {
		public static Action[] levels;
		public static int loadedLevel { get; private set; }

		public static void LoadLevel(int index) {
			foreach (GameObject o in Engine.objects.ToArray())
				if (!o.kept) Object.Destroy(o);
			loadedLevel = index;
			levels[index]();
		}

		public static void Quit() {
			Engine.Clear();
			Time.time = Time.deltaTime = 0;
			Input.Reset();
		}
	}
}
