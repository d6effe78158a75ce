/*
 * Drives the game from a text script. Boot sets up a fresh engine and loads a scene, then Run
 * feeds each input line to Execute and prints what it returns. Execute splits a line into words
 * and takes the first as the command and the rest as arguments. The command either advances the
 * host (frames, wait, keys, mouse) or reaches into live objects by reflection (send, set, get).
 * Named, Member and Convert share the object lookup, so object names and "@Name" arguments resolve
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the start's commands, one a line: frames, wait, down, up, tap, mouse, scroll, send, set,
/// get, prefs, count and scene. Each returns what it prints, or null.
/// </summary>
public static class Commands
{
	/// <summary>Resets the engine, registers the scenes and assets and loads the first scene.</summary>
	public static void Boot(string scene, string prefsFile = null)
	{
		// Host.Reset must come first because it clears scenes, resources and prefs, so anything
		// registered or loaded before it would be wiped.
		Host.Reset();
		Host.SceneLoaded = name => Console.WriteLine("loaded " + name);
		Host.BuildAssets(Assets.Register);
		Scenes.Register();
		// Prefs are loaded before the scene so that its scripts' Awake and Start see the saved
		// values.
		if (prefsFile != null) Host.UsePrefsFile(prefsFile);
		// LoadScene builds the scene at once, so the first command already finds its objects.
		Host.LoadScene(scene);
	}

	public static void Run(TextReader input)
	{
		string line;
		// QuitRequested is checked before each read, so after Application.Quit no further line is
		// taken.
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
		{
			string output = Execute(line);
			if (output != null) Console.WriteLine(output);
		}
		// Prefs are written only here, after the last line or a quit, and only to a file Boot
		// named.
		PlayerPrefs.Save();
	}

	public static string Execute(string line)
	{
		// A blank line, or one that is only a comment, gives no words and prints nothing.
		List<string> words = Split(line);
		if (words.Count == 0) return null;
		string[] a = words.Skip(1).ToArray();
		switch (words[0])
		{
			// Missing arguments throw IndexOutOfRangeException, and bad numbers or key names throw
			// from the parse.
			case "frames": Host.Frames(int.Parse(a[0])); return null;
			case "wait": Host.Wait(Number(a[0])); return null;
			case "down": Host.Press(Key(a[0])); return null;
			case "up": Host.Release(Key(a[0])); return null;
			// tap holds the key for one frame, during which GetKeyDown is true. Each frame ends by
			// clearing down and up, so the release shows as up in the next frame.
			case "tap": Host.Press(Key(a[0])); Host.Frame(); Host.Release(Key(a[0])); return null;
			case "mouse": Host.SetMouse(Number(a[0]), Number(a[1])); return null;
			case "scroll": Host.Scroll(Number(a[0])); return null;
			case "send": return Send(a[0], a[1], a.Length > 2 ? a[2] : null);
			case "set": Member(a[0], a[1], true, a[2]); return null;
			// Prints "Object Component.member = value", e.g. get Boss HumanStats.health prints
			// "Boss HumanStats.health = 20".
			case "get": return a[0] + " " + a[1] + " = " + Show(Member(a[0], a[1], false, null));
			case "prefs": return string.Join("\n", a.Select(k => k + " = " + Pref(k)));
			case "count": return a[0] + " = " + GameObject.FindGameObjectsWithTag(a[0]).Length;
			case "scene": return "scene = " + Application.loadedLevelName;
			default: throw new ArgumentException("unknown command: " + words[0]);
		}
	}

	/// <summary>Splits on spaces, keeping double-quoted names whole and dropping # comments.</summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		// For example, send "Play Button" OnClick # go gives send, Play Button and OnClick. The
		// quote marks are dropped, but a quote starts a word even when nothing follows, so ""
		// stays as an empty argument.
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; word = word ?? new StringBuilder(); continue; }
			if (c == '#' && !quoted) break;
			if (char.IsWhiteSpace(c) && !quoted)
			{
				if (word != null) words.Add(word.ToString());
				word = null;
				continue;
			}
			(word = word ?? new StringBuilder()).Append(c);
		}
		if (word != null) words.Add(word.ToString());
		return words;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s); }

	/// <summary>The active object of that name, else an inactive one, as a scene's button would reach it.</summary>
	static GameObject Named(string name)
	{
		// An active object wins over inactive ones of the same name, and among inactive ones the
		// first made is taken.
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		foreach (GameObject g in Host.Objects()) if (g.name == name) return g;
		throw new ArgumentException("no object named " + name);
	}

	/// <summary>Calls the method on the active object, as a button or event trigger would.</summary>
	static string Send(string objectName, string method, string arg)
	{
		// Unlike Named, this accepts only an active object.
		GameObject target = GameObject.Find(objectName);
		if (target == null) throw new ArgumentException("no active object named " + objectName);
		foreach (MonoBehaviour m in Host.Components(target).OfType<MonoBehaviour>())
		{
			// Only public methods are searched, matched by name and by 0 or 1 parameters. The
			// first component that has one gets the call, and later components are not tried.
			MethodInfo info = m.GetType().GetMethods().FirstOrDefault(i => i.Name == method && i.GetParameters().Length == (arg == null ? 0 : 1));
			if (info == null) continue;
			object[] args = arg == null ? null : new[] { Convert(arg, info.GetParameters()[0].ParameterType) };
			try { info.Invoke(m, args); }
			catch (TargetInvocationException e) { return e.InnerException.GetType().Name + ": " + e.InnerException.Message; }
			return null;
		}
		throw new ArgumentException(objectName + " has no method " + method);
	}

	static object Member(string objectName, string path, bool write, string value)
	{
		// path is Component.member, e.g. HumanStats.health. A first part of GameObject addresses
		// the object itself, and any parts after the second are ignored.
		string[] parts = path.Split('.');
		GameObject target = Named(objectName);
		// The component is matched by its type's short name, and the first match is taken.
		Component component = parts[0] == "GameObject" ? null : Host.Components(target).FirstOrDefault(c => c.GetType().Name == parts[0]);
		object owner = component ?? (object)target;
		if (component == null && parts[0] != "GameObject") throw new ArgumentException(objectName + " has no " + parts[0]);
		FieldInfo field = owner.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		PropertyInfo property = owner.GetType().GetProperty(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (field == null && property == null) throw new ArgumentException(parts[0] + " has no member " + parts[1]);
		Type type = field != null ? field.FieldType : property.PropertyType;
		if (!write) return field != null ? field.GetValue(owner) : property.GetValue(owner);
		object converted = Convert(value, type);
		if (field != null) field.SetValue(owner, converted); else property.SetValue(owner, converted);
		return null;
	}

	static object Convert(string s, Type type)
	{
		// An argument "@Name" names an object. It is passed as is for a GameObject parameter, or
		// else as that object's component of the parameter's type.
		if (s.StartsWith("@"))
		{
			GameObject g = Named(s.Substring(1));
			return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
		}
		if (type == typeof(string)) return s;
		if (type == typeof(bool)) return bool.Parse(s);
		if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
		if (type == typeof(float)) return Number(s);
		if (type.IsEnum) return Enum.Parse(type, s);
		throw new ArgumentException("cannot read " + s + " as " + type.Name);
	}

	static string Show(object value)
	{
		if (value is float) return ((float)value).ToString(CultureInfo.InvariantCulture);
		// Strings are excluded because they enumerate as chars. A list prints as [a, b], with each
		// element shown the same way, nested lists included.
		if (value is System.Collections.IEnumerable && !(value is string))
		{
			return "[" + string.Join(", ", ((System.Collections.IEnumerable)value).Cast<object>().Select(Show)) + "]";
		}
		return value == null ? "null" : value.ToString();
	}

	/// <summary>
	/// PlayerPrefs keeps each key's type, and a getter of another type gives "" or 0, so the types
	/// are tried in turn. For example, an int 3 gives "", then 0f, then "3". A stored "" or 0f also
	/// falls through and shows the int getter's 0.
	/// </summary>
	static string Pref(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return "(none)";
		string s = PlayerPrefs.GetString(key);
		if (s != "") return s;
		float f = PlayerPrefs.GetFloat(key);
		return f != 0f ? f.ToString(CultureInfo.InvariantCulture) : PlayerPrefs.GetInt(key).ToString();
	}
}
