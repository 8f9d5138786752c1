// Stand-in for the Unity engine's components, math, time, input and storage (namespace UnityEngine),
// with only the members that the game's scripts call; the host sets Input and PlayerPrefs.file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	// Rotation is a turn about the vertical only; a child follows its parent at its offset.
	public class Transform : Component {
		Vector3 local;
		Transform up;
		float yaw;

		public Vector3 position {
			// A child's offset ignores the parent's turn, unlike Unity, which rotates the local
			// position with the parent.
			get { return up ? up.position + local : local; }
			set { local = up ? value - up.position : value; }
		}

		public Transform parent {
			get { return up; }
			set { Vector3 p = position; up = value; position = p; }
		}

		/// <summary>
		/// Only the y angle is kept here; Unity turns about all three axes.
		/// </summary>
		public void Rotate(Vector3 eulerAngles) { yaw += eulerAngles.y; }

		public Vector3 TransformDirection(Vector3 d) {
			double r = yaw * Math.PI / 180;
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			return new Vector3(d.x * c + d.z * s, d.y, d.z * c - d.x * s);
		}

		public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
		}
	}

	// An axis-aligned box of this size around its object's position.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider o) {
			Vector3 d = transform.position - o.transform.position;
			return Math.Abs(d.x) * 2 < size.x + o.size.x && Math.Abs(d.y) * 2 < size.y + o.size.y && Math.Abs(d.z) * 2 < size.z + o.size.z;
		}
	}

	// Stands on the ground at y = 0.
	public class CharacterController : Collider {
		public bool isGrounded { get { return transform.position.y <= 0; } }

		/// <summary>
		/// Move here stops only at y = 0 and passes through other colliders, unlike Unity's, which
		/// is blocked by them.
		/// </summary>
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			p.y = Math.Max(0, p.y);
			transform.position = p;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool mute;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class Animator : Component {
		Dictionary<string, float> values = new Dictionary<string, float>();

		public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }

		public void SetFloat(string name, float value) { values[name] = value; }

		public bool GetBool(string name) { return values.GetValueOrDefault(name) == 1; }
	}

	// Keeps the clip last played.
	public class Animation : Component {
		public string playing;

		public void Play(string animation) { playing = animation; }

		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Renderer : Component {
		public bool isVisible { get { return gameObject.activeSelf; } }
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	public class TextMesh : Component {
		public string text;
	}

	public struct Vector2 {
		public float x, y;
		public static readonly Vector2 right = new Vector2(1, 0);

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		// The unsigned angle between two directions, in degrees.
		public static float Angle(Vector2 from, Vector2 to) {
			// A zero-length input gives NaN here, whereas Unity returns 0.
			double cos = (from.x * to.x + from.y * to.y) / (from.magnitude * to.magnitude);
			return (float)(Math.Acos(Math.Clamp(cos, -1, 1)) * 180 / Math.PI);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0), up = new Vector3(0, 1, 0);

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
		}
	}

	public struct Vector4 {
		public float x, y, z, w;
	}

	public static class Mathf {
		public static int Max(int a, int b) { return Math.Max(a, b); }

		public static float Max(float a, float b) { return Math.Max(a, b); }

		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	// A frame is 1/60 s of game time, scaled by timeScale.
	public static class Time {
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get { return timeScale / 60; } }
	}

	public enum KeyCode { A, D, W, S, LeftArrow, RightArrow, UpArrow, DownArrow }

	// What the host pressed, held for one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static KeyCode? key;

		public static bool GetKeyDown(KeyCode k) { return key == k; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void Clear() {
			key = null;
			mouseDown = mouseUp = false;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Kept as key=value lines in a small text file.
	public static class PlayerPrefs {
		public static string file = "PlayerPrefs.txt";

		static Dictionary<string, int> Read() {
			return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string key, int defaultValue) { return Read().GetValueOrDefault(key, defaultValue); }

		/// <summary>
		/// The file is rewritten on every call; Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) {
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	// Scenes are registered by the host; a load takes effect when the next frame begins.
	public static class Application {
		public static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int pending = -1;
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) { pending = index; }

		public static void LoadLevel(string name) { pending = scenes.FindIndex(s => s.name == name); }
	}
}
