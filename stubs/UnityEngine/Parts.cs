// Stand-in for Unity's engine (Unity 4 API), not Unity itself: vectors, rotations, time, physics on boxes, camera,
// input, a GUI that records what it draws, sound that records what it plays, assets, levels and the log.
using System;
using System.Collections.Generic;
namespace UnityEngine;

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => default;
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public float sqrMagnitude => x * x + y * y + z * z;
	/// <summary>
	/// A zero vector gives NaN components here; Unity returns the zero vector.
	/// </summary>
	public Vector3 normalized => this * (1 / (float)Math.Sqrt(sqrMagnitude));
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
	public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	static Quaternion Turn(float ax, float ay, float az, float degrees) {
		double h = degrees * Math.PI / 360, s = Math.Sin(h);
		return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(h));
	}
	// Unity's order: about z, then x, then y.
	public static Quaternion Euler(Vector3 e) => Turn(0, 1, 0, e.y) * Turn(1, 0, 0, e.x) * Turn(0, 0, 1, e.z);
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
	static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
	public Vector3 eulerAngles => new Vector3(
		Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
		Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
		Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
		return new Vector3(p.x, p.y, p.z);
	}
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public bool Contains(Vector3 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
}

public struct Ray {
	public Vector3 origin, direction;
}

public struct RaycastHit {
	public Vector3 point;
	public Transform transform;
}

public struct LayerMask {
	public int value;
	public static implicit operator int(LayerMask m) => m.value;
	public static implicit operator LayerMask(int v) => new LayerMask { value = v };
}

public enum KeyCode { Escape, F1, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5 }

public static class Mathf {
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static float Round(float f) => (float)Math.Round(f);
}

public static class Random {
	static System.Random random = new System.Random();
	public static float value => (float)random.NextDouble();
	public static float Range(float min, float max) => min + (max - min) * value;
}

// A frame lasts deltaTime; Engine.Frame moves time on by it.
public static class Time {
	/// <summary>
	/// deltaTime is fixed at 1/32 second and time moves only in Engine.Frame, unlike Unity's
	/// measured frame time.
	/// </summary>
	public static float time, deltaTime = 1 / 32f;
}

public static class Screen {
	public static int width = 1024, height = 768;
}

public class Mesh : Object { }
public class Material : Object { }
public class AnimationClip : Object { }
public class AudioClip : Object { public float length = 1; }
public class Texture : Object { public int width, height; }
public class MeshFilter : Component { public Mesh mesh; }
/// <summary>
/// Does nothing here; Unity pushes the body away from the blast.
/// </summary>
public class Rigidbody : Component { public void AddExplosionForce(float force, Vector3 position, float radius) { } }
public class Renderer : Component {
	public Material material;
	public bool enabled = true;
}
public class Collider : Component { public bool enabled = true; }
public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }

public static class Physics {
	/// <summary>
	/// Only enabled BoxColliders count, as axis-aligned boxes that ignore the object's rotation and
	/// scale, unlike Unity's colliders.
	/// </summary>
	static List<BoxCollider> Boxes() {
		var list = new List<BoxCollider>();
		foreach (var g in GameObject.all) if (g.active) foreach (var c in g.comps) if (c is BoxCollider b && b.enabled) list.Add(b);
		return list;
	}
	public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
		hit = default;
		foreach (var b in Boxes()) {
			if ((layerMask >> b.gameObject.layer & 1) == 0) continue;
			Vector3 c = b.transform.position;
			float near = 0, far = distance;
			for (int i = 0; i < 3; i++) {
				float lo = (c[i] - b.size[i] / 2 - ray.origin[i]) / ray.direction[i];
				float hi = (c[i] + b.size[i] / 2 - ray.origin[i]) / ray.direction[i];
				near = Math.Max(near, Math.Min(lo, hi));
				far = Math.Min(far, Math.Max(lo, hi));
			}
			if (near > far) continue;
			distance = near;
			hit.point = ray.origin + ray.direction * near;
			hit.transform = b.transform;
		}
		return hit.transform;
	}
	public static Collider[] OverlapSphere(Vector3 position, float radius) {
		var list = new List<Collider>();
		foreach (var b in Boxes()) {
			Vector3 c = b.transform.position;
			float d = 0;
			for (int i = 0; i < 3; i++) {
				float gap = Math.Max(0, Math.Abs(position[i] - c[i]) - b.size[i] / 2);
				d += gap * gap;
			}
			if (d <= radius * radius) list.Add(b);
		}
		return list.ToArray();
	}
}

public class Camera : Component {
	public static Camera main;
	/// <summary>
	/// The last camera constructed becomes main here; Unity finds the enabled camera tagged
	/// MainCamera.
	/// </summary>
	public Camera() { main = this; }
	// A perspective view 60 degrees high
	public Ray ScreenPointToRay(Vector3 p) {
		float t = (float)Math.Tan(Math.PI / 6);
		var d = new Vector3((2 * p.x / Screen.width - 1) * t * Screen.width / Screen.height, (2 * p.y / Screen.height - 1) * t, 1);
		return new Ray { origin = transform.position, direction = (transform.rotation * d).normalized };
	}
}

public class AnimationState { public float time, speed = 1; }
public class Animation : Component {
	Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
	public string playing;
	/// <summary>
	/// An unknown clip name creates a new state here, where Unity gives null; CrossFade only
	/// records the name and plays nothing.
	/// </summary>
	public AnimationState this[string clip] => states.TryGetValue(clip, out var s) ? s : states[clip] = new AnimationState();
	public void CrossFade(string clip) => playing = clip;
}

// What the host holds down this frame (mouse buttons as ints, KeyCodes, button names) and what it pressed in it.
public static class Input {
	public static Vector3 mousePosition;
	public static HashSet<object> held = new HashSet<object>(), down = new HashSet<object>();
	public static Dictionary<string, float> axes = new Dictionary<string, float>();
	public static bool anyKey => held.Count > 0;
	public static bool GetMouseButtonDown(int button) => down.Contains(button);
	public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	public static bool GetButton(string name) => held.Contains(name);
	public static bool GetButtonDown(string name) => down.Contains(name);
	/// <summary>
	/// An axis nobody set reads 0 here; Unity throws for an axis not set up in its input manager.
	/// </summary>
	public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
}

public class GUIStyle { public string name; }
public class GUISkin : Object { public GUIStyle GetStyle(string style) => new GUIStyle { name = style }; }

// Each frame's drawing as lines of text; buttons and toggles show their centre and answer a click there.
public static class GUI {
	public static List<string> drawn = new List<string>();
	public static int depth;
	public static GUISkin skin;
	public static bool enabled = true;
	public static void Label(Rect r, string text, GUIStyle style = null) => drawn.Add(text);
	public static void Box(Rect r, string text) => drawn.Add("[box] " + text);
	public static void DrawTexture(Rect r, Texture t) => drawn.Add("<" + t.name + ">");
	public static bool Button(Rect r, string text, GUIStyle style) => Toggle(r, false, text, style);
	public static bool Toggle(Rect r, bool on, string text, GUIStyle style) {
		drawn.Add($"{(on ? "*" : "")}[{text}] {style.name} @{r.x + r.width / 2},{r.y + r.height / 2}{(enabled ? "" : " (greyed)")}");
		var m = Input.mousePosition;
		// A click counts here on the frame the button goes down; Unity's GUI buttons answer when
		// it is released.
		return enabled && Input.GetMouseButtonDown(0) && r.Contains(new Vector3(m.x, Screen.height - m.y, 0)) ? !on : on;
	}
}

// Plays nothing: each play is heard as its clip's name.
public class AudioSource : Component {
	public static List<string> heard = new List<string>();
	public AudioClip clip;
	public bool loop;
	public int priority = 128;
	public float delay;
	public void Play() => PlayDelayed(0);
	public void PlayDelayed(float delay) {
		this.delay = delay;
		heard.Add(clip.name);
	}
}

public static class Application {
	public static int loadedLevel;
	public static object asked;
	public static string url;
	/// <summary>
	/// Records the request and destroys active objects; unlike Unity, no scene is loaded and
	/// loadedLevel stays as it was.
	/// </summary>
	public static void LoadLevel(object level) {
		asked = level;
		foreach (var g in GameObject.all) if (g.active) Object.Destroy(g);
	}
	public static void OpenURL(string address) => Debug.Log("Open " + (url = address));
}

public static class Resources {
	public static Func<string, Type, Object> loader;
	public static Object Load(string path, Type type) => loader(path, type);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
	public static void LogWarning(object message) => Log(message);
}
