// Stand-in for Unity 4's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Engine.building = true;
			GameObject copy = source.prefab != null ? source.prefab() : Clone(source, source.transform.parent);
			Engine.building = false;
			if (source.prefab == null) copy.name = source.name + "(Clone)";
			Engine.Wake(copy);
			return original is Component c ? copy.GetComponent(c.GetType()) : copy;
		}

		static GameObject Clone(GameObject source, Transform parent) {
			GameObject copy = new GameObject(source.name);
			copy.transform.parent = parent;
			// Copies position, scale and active state but not localEulerAngles or forward; Unity's
			// Instantiate copies rotation too.
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.activeSelf = source.activeSelf;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				// MemberwiseClone shares reference-typed fields with the source, and references
				// into the source hierarchy are not redirected to the copies as Unity's
				// Instantiate does.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour mb) mb.awoken = mb.started = false;
				copy.components.Add(clone);
			}
			foreach (Transform t in source.transform.children.ToList()) Clone(t.gameObject, copy.transform);
			return copy;
		}

		public static void Destroy(Object o) {
			GameObject go = o as GameObject;
			// A destroyed component is removed at once with no OnDisable or OnDestroy call; Unity
			// defers destruction to the end of the frame and sends both.
			if (go == null) { ((Component)o).gameObject.components.Remove((Component)o); return; }
			// GameObjects also vanish immediately here rather than after the current frame.
			if (go.activeInHierarchy) Engine.Sleep(go);
			foreach (Transform t in go.transform.children.ToList()) Destroy(t.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>()) Engine.invokes.RemoveAll(i => i.owner == mb);
			go.transform.parent = null;
			go.destroyed = true;
			Engine.objects.Remove(go);
		}

		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }
	}

	public class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		internal Func<GameObject> prefab;
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public void SetActive(bool state) {
			if (state == activeSelf) return;
			bool was = activeInHierarchy;
			if (!state && was) Engine.Sleep(this);
			activeSelf = state;
			if (state && activeInHierarchy) Engine.Wake(this);
		}

		public static GameObject Find(string path) {
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToList()) {
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				while (i >= 0 && t.parent != null && t.parent.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy && !Engine.building) Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public void SendMessage(string method, object arg = null) {
			// A message with no receiver is silently dropped; Unity's default logs an error.
			foreach (Component c in components.ToList()) if (Engine.Method(c.GetType(), method) != null) Engine.Call(c, method, arg);
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Light light { get { return GetComponent<Light>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() {
			// Includes components on inactive children; Unity's default overload skips them.
			return gameObject.components.OfType<T>().Concat(transform.children.SelectMany(t => t.GetComponentsInChildren<T>())).ToArray();
		}
		public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Light light { get { return gameObject.light; } }
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition, localScale = Vector3.one, localEulerAngles, forward = new Vector3(0, 0, 1);

		public Transform parent {
			get { return _parent; }
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
		public Vector3 position {
			// World position is parent position plus local position, ignoring parent rotation and
			// scale, which Unity applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// Rotation only adds Euler angles and leaves forward unchanged; Unity also turns forward.
		/// </summary>
		public void Rotate(Vector3 angles) { localEulerAngles += angles; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		/// <summary>
		/// LookAt sets forward alone, leaving localEulerAngles as they were.
		/// </summary>
		public void LookAt(Transform target) { forward = (target.position - position).normalized; }
	}

	public class Behaviour : Component {
		bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string method) { return Begin((IEnumerator)Engine.Method(GetType(), method).Invoke(this, null), method); }
		Coroutine Begin(IEnumerator body, string method) {
			Routine r = new Routine { owner = this, name = method, body = body };
			Engine.routines.Add(r);
			r.Step();
			return r;
		}
		public void StopCoroutine(string method) { Engine.routines.RemoveAll(r => r.owner == this && r.name == method); }
		public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }

		public void Invoke(string method, float time) { InvokeRepeating(method, time, 0); }
		public void InvokeRepeating(string method, float time, float repeat) {
			Engine.invokes.Add(new Invoked { owner = this, method = method, time = Time.time + time, repeat = repeat });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string method) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == method); }
		public bool IsInvoking(string method) { return Engine.invokes.Any(i => i.owner == this && i.method == method); }
	}

	public class Coroutine { }
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { public float progress; public bool isDone; }
	public class HideInInspector : Attribute { }
}
