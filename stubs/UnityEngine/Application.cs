// Stand-in for Unity's application services: Time, Input, PlayerPrefs (kept in memory, loaded
// from and saved to the file the host names), Resources (what the host registered), scene
// loading, Screen and Cursor. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double exactTime;
		static float m_TimeScale = 1f;

		public static float time { get { return (float)exactTime; } }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 with no setter here, while Unity's fixedDeltaTime also starts at 0.02 but
		/// can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Math.Max(0f, value); } }

		internal static void Reset() { exactTime = 0; deltaTime = 0; m_TimeScale = 1f; }
	}

	/// <summary>Unity's key numbers: letters are their lower-case codes, mouse buttons start at 323.</summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		internal static float scroll;

		public static Vector3 mousePosition { get; internal set; }

		internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		internal static void EndFrame() { down.Clear(); up.Clear(); scroll = 0f; }
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static float GetAxis(string axisName)
		{
			// GetAxis returns the raw keyboard values here, with none of the smoothing Unity
			// applies to keyboard axes; only "Mouse ScrollWheel" is read differently.
			return axisName == "Mouse ScrollWheel" ? scroll : GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			if (axisName == "Horizontal") return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
			if (axisName == "Vertical") return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
			// An unknown axis gives 0 here, where Unity throws an ArgumentException.
			return 0f;
		}

		static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>Writes the file the host named: one "type key = value" line per key.</summary>
		public static void Save()
		{
			// With no file named, Save keeps nothing, where Unity writes the prefs to its own
			// storage.
			if (file == null) return;
			File.WriteAllLines(file, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
				(p.Value is int ? "int" : p.Value is float ? "float" : "string") + " " + p.Key + " = " +
				Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		internal static void Load(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int space = line.IndexOf(' '), eq = line.IndexOf(" = ", StringComparison.Ordinal);
				if (space < 0 || eq < space) continue;
				string type = line.Substring(0, space), key = line.Substring(space + 1, eq - space - 1), value = line.Substring(eq + 3);
				if (type == "int") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (type == "float") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}
	}

	public static class Resources
	{
		static string Clean(string path) { return path.TrimEnd('/'); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			return Host.resources.TryGetValue(Clean(path), out found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		/// <summary>Everything registered in the folder and its subfolders, in path order.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = Clean(path) + "/";
			return Host.resources.Where(p => p.Key.StartsWith(folder, StringComparison.Ordinal) && systemTypeInstance.IsInstanceOfType(p.Value))
				.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).ToArray();
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) { Host.RequestScene(name); }

		public static void Quit()
		{
			Console.WriteLine("quit");
			Host.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() { SetResolution(1920, 1080, true); }

		static Screen() { Reset(); }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		/// <summary>
		/// hotspot and cursorMode are ignored here, and only the texture is kept.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Host.CursorTexture = texture; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName }; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// TutorialController imports this namespace without using anything in it.
	public interface ISocialPlatform { }
}
