// Stand-in for the Unity engine's values, media, camera, input, time, settings and application services, written
// from what the game's scripts expect of them (see DESIGN.md). No sound or picture is made.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public override string ToString () => $"({x:F2}, {y:F2})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
		// Lands exactly on target once it is within maxDistanceDelta.
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			float d = (target - current).magnitude;
			return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
		}
		public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion ();
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum KeyCode { Escape, Mouse0 }
	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum TextureFormat { PVRTC_RGB2 }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		/// <summary>
		/// Each frame counts as exactly 1/60 s, so time is the frame count over 60 rather than real
		/// time as in Unity.
		/// </summary>
		public static float deltaTime => 1 / 60f;
		public static float time => Engine.frame / 60f;
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static bool GetKeyDown (KeyCode key) => Engine.keys.Contains (key);
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel, targetFrameRate;
		public static string persistentDataPath => Environment.CurrentDirectory;
		public static void LoadLevel (int index) => Engine.pending = index;
		/// <summary>
		/// Only prints the address, where Unity opens it.
		/// </summary>
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL: " + url);
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory and are lost when the process ends, unlike Unity, which keeps
		/// them on disk.
		/// </summary>
		static Dictionary<string, object> values = new Dictionary<string, object> ();
		static T Get<T> (string key, T otherwise) => values.TryGetValue (key, out var v) && v is T t ? t : otherwise;
		public static int GetInt (string key) => Get (key, 0);
		public static float GetFloat (string key) => Get (key, 0f);
		public static string GetString (string key) => Get (key, "");
		public static void SetInt (string key, int value) => values[key] = value;
		public static void SetFloat (string key, float value) => values[key] = value;
		public static void SetString (string key, string value) => values[key] = value;
		public static void DeleteKey (string key) => values.Remove (key);
		public static void DeleteAll () => values.Clear ();
	}

	public static class Resources {
		public static Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();
		public static Object Load (string path) => prefabs.GetValueOrDefault (path);
	}

	// An orthographic camera of size 5 centred on its object, on a 1024x768 screen.
	public class Camera : Behaviour {
		const float unitsPerPixel = 10 / 768f;
		/// <summary>
		/// Returns the first enabled Camera on an active object, not the one tagged MainCamera as
		/// in Unity.
		/// </summary>
		public static Camera main => Engine.objects.FindAll (g => g.activeInHierarchy).ConvertAll (g => g.GetComponent<Camera> ()).Find (c => c != null && c.enabled);
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x - 512) * unitsPerPixel, c.y + (p.y - 384) * unitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3 (512 + (p.x - c.x) / unitsPerPixel, 384 + (p.y - c.y) / unitsPerPixel, p.z - c.z);
		}
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D (int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
				throw new ArgumentException ($"the rect {rect.width}x{rect.height} does not fit inside the {texture.width}x{texture.height} texture");
			return new Sprite { name = texture.name };
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public int sortingOrder;
	}

	public class Collider2D : Behaviour {
	}

	public class AnimationClip : Object {
	}

	public class AudioClip : Object {
		public float length;
	}

	// isPlaying from Play until the clip's length has passed.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		float end = -1;
		public void Play () => end = Time.time + (clip ? clip.length : 0);
		public bool isPlaying => Time.time < end;
	}
}
