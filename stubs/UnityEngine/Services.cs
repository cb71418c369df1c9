// Stand-in for Unity's engine services (Input, PlayerPrefs, Application, Screen, Cursor, Debug, Physics, script attributes, UnityEngine.SceneManagement) (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { C, DownArrow, Escape, F, LeftArrow, P, RightArrow, Space, UpArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	// State is set by the test before a frame and read by the scripts during it.
	public static class Input
	{
		static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition;

		public static bool anyKey { get { return keysHeld.Count > 0 || buttonsHeld.Count > 0; } }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static Touch GetTouch(int index) { return current[index]; }
		public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 in this stub, unlike Unity, which raises an error for
		/// an axis name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		// Test-facing setters.
		public static void SetMouseButton(int button, bool held) { Set(buttonsHeld, buttonsDown, buttonsUp, button, held); }
		public static void SetKey(KeyCode key, bool held) { Set(keysHeld, keysDown, null, key, held); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { current = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		static void Set<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T item, bool press)
		{
			if (press) { if (held.Add(item)) down.Add(item); }
			else if (held.Remove(item) && up != null) up.Add(item);
		}

		internal static void EndFrame()
		{
			buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			buttonsHeld.Clear(); keysHeld.Clear(); axes.Clear();
			current = new Touch[0];
			mousePosition = new Vector3(0f, 0f, 0f);
		}
	}

	// Kept in Application.persistentDataPath/playerprefs.txt, one "key<TAB>i|f<TAB>value" a line, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Store
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						if (p[1] == "i") store[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
						else store[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
					}
				return store;
			}
		}

		public static int GetInt(string key) { object v; return Store.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return Store.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
		public static void SetInt(string key, int value) { Store[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Store[key] = value; Write(); }
		public static void DeleteAll() { Store.Clear(); Write(); }

		static void Write()
		{
			var lines = new List<string>();
			foreach (var kv in store)
				lines.Add(kv.Key + "\t" + (kv.Value is int ? "i\t" + ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : "f\t" + ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}

		internal static void Reset() { store = null; }
	}

	public enum RuntimePlatform { OSXPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, Dutch, French, German, Italian, Japanese, Portuguese, Spanish, Swedish }

	public static class Application
	{
		static string persistentPath, dataFolder;

		// Default: a folder under the temp path unique to this process, created on first use.
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null) persistentPath = Path.Combine(Path.GetTempPath(), "vignettes-" + Environment.ProcessId);
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			// This setter does not exist in Unity, where persistentDataPath is read-only; here it
			// can be set.
			set { persistentPath = value; }
		}

		public static string dataPath
		{
			// Unity's dataPath is read-only and names the game's data folder; here it can be set,
			// and by default it is a Data folder under persistentDataPath.
			get { return dataFolder ?? Path.Combine(persistentDataPath, "Data"); }
			set { dataFolder = value; }
		}

		public static RuntimePlatform platform = RuntimePlatform.OSXPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;

		// Recorded for tests.
		public static int quitCount;
		public static string lastLoadedLevel;
		public static string lastOpenedURL;

		/// <summary>
		/// Unlike Unity, which closes the player, this only counts the call.
		/// </summary>
		public static void Quit() { quitCount++; }
		/// <summary>
		/// Unlike Unity, no scene is loaded; only the name is kept.
		/// </summary>
		public static void LoadLevel(string name) { lastLoadedLevel = name; }
		/// <summary>
		/// Unlike Unity, no browser is opened; only the URL is kept.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; }

		internal static void Reset()
		{
			dataFolder = null;
			platform = RuntimePlatform.OSXPlayer;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
			quitCount = 0; lastLoadedLevel = null; lastOpenedURL = null;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// In Unity, width and height are read-only properties; here they are writable fields.
		/// </summary>
		public static int width = 1920, height = 1080;
		public static bool fullScreen;
		public static Resolution[] resolutions = DefaultResolutions();

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}

		static Resolution[] DefaultResolutions()
		{
			return new[] {
				new Resolution { width = 1280, height = 720 },
				new Resolution { width = 1600, height = 900 },
				new Resolution { width = 1920, height = 1080 },
			};
		}

		internal static void Reset()
		{
			width = 1920; height = 1080; fullScreen = false; resolutions = DefaultResolutions();
		}
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static Texture2D current; // last texture set, for tests

		/// <summary>
		/// Unlike Unity, the hotspot and mode are ignored and only the texture is kept.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
	}

	public static class Debug
	{
		/// <summary>
		/// The message is dropped, unlike Unity, which writes it to the console and log.
		/// </summary>
		public static void Log(object message) { }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	public sealed class HideInInspector : Attribute { }

	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped; nothing here adds the required component, as Unity does.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}
}

namespace UnityEngine.SceneManagement
{
	// SettingsManager.cs imports this namespace and uses nothing in it: a type only makes the namespace exist.
	internal static class SceneManager { }
}
