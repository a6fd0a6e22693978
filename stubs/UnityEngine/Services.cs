// Stand-in for the Unity 3.x engine's services (time, input, screen, camera, physics body, prefs,
// log, application, audio), which cannot be had here: what the game's scripts call, plus what the
// player and the tests need to drive it (internal).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const float STEP = 1f / 60f;
		static int frames;
		public static float timeScale = 1f;
		/// <summary>
		/// Each frame counts as a fixed 1/60 s times timeScale, about 0.00833 at 0.5. Unity uses
		/// the real frame time instead.
		/// </summary>
		public static float deltaTime { get { return STEP * timeScale; } }
		internal static float time { get; private set; }
		public static float realtimeSinceStartup { get { return frames * STEP; } }
		internal static void Advance() { frames++; time += deltaTime; }
		internal static void Reset() { frames = 0; time = 0f; timeScale = 1f; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Only the left button, 0, is ever reported here. Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void Mouse(Vector3 screenPoint, bool down, bool up)
		{
			mousePosition = screenPoint;
			mouseDown |= down;
			mouseUp |= up;
		}
		internal static void EndFrame() { keysDown.Clear(); mouseDown = mouseUp = false; }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 640 by 960 here, where Unity gives the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		/// <summary>The first running camera on an object named "Main Camera" (the engine's MainCamera tag).</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.name == "Main Camera" && go.GetComponent<Camera>() is Camera c && c.running) return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float vx = (p.x / Screen.width - rect.x) / rect.width, vy = (p.y / Screen.height - rect.y) / rect.height;
			Vector3 at = transform.position;
			return new Vector3(at.x + (vx * 2f - 1f) * orthographicSize * aspect, at.y + (vy * 2f - 1f) * orthographicSize, at.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 at = transform.position;
			float vx = ((p.x - at.x) / (orthographicSize * aspect) + 1f) / 2f, vy = ((p.y - at.y) / orthographicSize + 1f) / 2f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, p.z - at.z);
		}
	}

	/// <summary>When not kinematic, its object is moved by its forces and gravity every frame.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		Vector3 velocity;
		float spin;

		/// <summary>
		/// Velocity grows by force times deltaTime with no mass. Unity divides a force by the
		/// body's mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * (Time.deltaTime ); }
		public void AddTorque(Vector3 torque) { spin += torque.z * Time.deltaTime  * Mathf.Rad2Deg; }

		internal void Simulate()
		{
			if (isKinematic) { velocity = Vector3.zero; spin = 0f; return; }
			velocity = velocity + new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
			transform.position = transform.position + velocity * Time.deltaTime;
			transform.Rotate(0f, 0f, spin * Time.deltaTime);
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 center;
	}

	/// <summary>Kept in a file under the user's home when the player names one; tests keep them in memory.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Reset(string path)
		{
			values.Clear();
			file = path;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] part = line.Split('\t', 3);
				values[part[1]] = part[0] == "i" ? int.Parse(part[2]) : part[0] == "f" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
			}
		}

		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines(file, lines);
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false here, while Unity gives true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { Engine.RequestLoad(name, false); return new AsyncOperation(); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { Engine.RequestLoad(name, true); return new AsyncOperation(); }
		/// <summary>OnApplicationQuit on every script, then the prefs are saved.</summary>
		public static void Quit() { Engine.Quit(); }
	}

	/// <summary>A blank placeholder with a name: there is no sound data here.</summary>
	public sealed class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }
	}

	/// <summary>Plays nothing; records the one-shot sounds that would be heard so the player can show them.</summary>
	public class AudioSource : Behaviour
	{
		internal static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// A non-looping clip leaves isPlaying false here, while Unity reports true until the
			// clip ends.
			isPlaying = loop;
			if (!loop && !mute && clip != null) played.Add(clip.name);
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (!mute && oneShot != null) played.Add(oneShot.name);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
