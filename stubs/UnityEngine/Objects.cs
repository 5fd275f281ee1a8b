// Stand-in for Unity's engine (Unity 4 API), not Unity itself: objects, components, scripts and the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine;

public class Object {
	public virtual string name { get; set; }
	internal bool dead;
	public static implicit operator bool(Object o) => o != null && !o.dead;
	// Copies the component's whole GameObject and gives the copy's counterpart of the component.
	public static Object Instantiate(Object original) {
		var src = ((Component)original).gameObject;
		var go = new GameObject(src.name) { layer = src.layer };
		go.comps.Clear();
		foreach (var c in src.comps) {
			var k = (Component)c.MemberwiseClone();
			k.gameObject = go;
			go.comps.Add(k);
		}
		go.Wake();
		return go.comps[src.comps.IndexOf((Component)original)];
	}
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		var o = (Component)Instantiate(original);
		o.transform.position = position;
		o.transform.rotation = rotation;
		return o;
	}
	public static void Destroy(Object o, float delay = 0) => Engine.doomed.Add((o, Time.time + delay));
}

public class GameObject : Object {
	public static List<GameObject> all = new List<GameObject>();
	internal List<Component> comps = new List<Component>();
	public int layer;
	public bool active = true;
	public GameObject(string name) {
		this.name = name;
		all.Add(this);
		AddComponent<Transform>();
	}
	public Transform transform => GetComponent<Transform>();
	public T GetComponent<T>() where T : Component {
		foreach (var c in comps) if (c is T t) return t;
		return null;
	}
	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		comps.Add(c);
		Wake();
		return c;
	}
	internal void Wake() {
		if (active) foreach (var c in comps.ToArray()) if (c is MonoBehaviour m && !m.awoke) {
			m.awoke = true;
			m.Send("Awake");
		}
	}
}

public class Component : Object {
	public GameObject gameObject;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public Transform transform => gameObject.transform;
	public Collider collider => GetComponent<Collider>();
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Animation animation => GetComponent<Animation>();
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component {
	/// <summary>
	/// Setting parent here keeps the local values, so the world position moves, unlike Unity's
	/// parent setter, which keeps the world position; positions here also ignore the parent's
	/// scale.
	/// </summary>
	public Transform parent;
	public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 position {
		get => parent ? parent.position + parent.rotation * localPosition : localPosition;
		set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
	}
	public Quaternion rotation {
		get => parent ? parent.rotation * localRotation : localRotation;
		set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
	}
	public void Translate(Vector3 v) => position += rotation * v;
}

public class MonoBehaviour : Component {
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	internal bool awoke, started;
	internal object Send(string message, object arg = null) =>
		GetType().GetMethod(message, Any)?.Invoke(this, arg == null ? null : new[] { arg });
	public static void print(object message) => Debug.Log(message);
	public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, e = routine });
	public void StartCoroutine(string method, object arg = null) =>
		Engine.Run(new Engine.Routine { owner = this, name = method, e = (IEnumerator)Send(method, arg) });
	public void StopCoroutine(string method) {
		foreach (var r in Engine.routines) if (r.owner == this && r.name == method) r.stopped = true;
	}
	public void StopAllCoroutines() {
		foreach (var r in Engine.routines) if (r.owner == this) r.stopped = true;
	}
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
public class WaitForEndOfFrame { }

// The engine's own part, driven by the host: one call to Frame runs one frame.
public static class Engine {
	internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator e; public float at; public bool endOfFrame, stopped; }
	internal static List<Routine> routines = new List<Routine>();
	internal static List<(Object o, float at)> doomed = new List<(Object, float)>();

	internal static void Run(Routine r) {
		if (r.stopped || !r.owner || !r.e.MoveNext()) {
			routines.Remove(r);
			return;
		}
		if (!routines.Contains(r)) routines.Add(r);
		r.endOfFrame = r.e.Current is WaitForEndOfFrame;
		r.at = Time.time + (r.e.Current is WaitForSeconds w ? w.seconds : 0);
	}

	static List<MonoBehaviour> Behaviours() {
		var list = new List<MonoBehaviour>();
		foreach (var g in GameObject.all.ToArray()) if (g.active) {
			g.Wake();
			foreach (var c in g.comps) if (c is MonoBehaviour m) list.Add(m);
		}
		return list;
	}

	public static void Frame() {
		Time.time += Time.deltaTime;
		foreach (var m in Behaviours()) if (!m.started) {
			m.started = true;
			m.Send("Start");
		}
		foreach (var m in Behaviours()) m.Send("Update");
		foreach (var r in routines.ToArray()) if (!r.endOfFrame && Time.time >= r.at) Run(r);
		GUI.drawn.Clear();
		foreach (var m in Behaviours()) m.Send("OnGUI");
		foreach (var r in routines.ToArray()) if (r.endOfFrame) Run(r);
		foreach (var d in doomed.ToArray()) if (Time.time >= d.at) {
			doomed.Remove(d);
			Kill(d.o);
		}
		Input.down.Clear();
	}

	/// <summary>
	/// Destroying a GameObject here marks only it and its own components; Unity also destroys its
	/// child objects.
	/// </summary>
	static void Kill(Object o) {
		o.dead = true;
		if (o is Component c) c.gameObject.comps.Remove(c);
		if (o is GameObject g) {
			GameObject.all.Remove(g);
			foreach (var k in g.comps) k.dead = true;
		}
	}

	// Ends the scene's objects (prefabs and assets, kept inactive, stay) and all that runs or waits.
	public static void NewScene() {
		foreach (var g in GameObject.all.ToArray()) if (g.active) Kill(g);
		routines.Clear();
		doomed.Clear();
		Input.held.Clear();
		Input.axes.Clear();
		AudioSource.heard.Clear();
		Application.asked = null;
	}
}
