// The host side of the engine stand-in (not Unity's API): the frame loop that calls the scripts'
// messages, invokes and coroutines, deferred destruction, scene loads, and what the start
// program and the tests use to register scenes and resources, feed input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly HashSet<Renderer> visibleRenderers = new HashSet<Renderer>();
		static string pendingScene;
		static bool building;
		static long invokeOrder;
		static double fixedAccumulator;

		/// <summary>Exceptions the scripts threw; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static Action<string> SceneLoaded;
		public static bool QuitRequested;
		public static Texture2D CursorTexture;

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double time;
			public long order;
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		/// <summary>
		/// Runs the builder of the prefabs: every object it makes is an asset, outside every scene,
		/// never updated, and only copied by Instantiate.
		/// </summary>
		public static void BuildAssets(Action builder)
		{
			int before = objects.Count;
			building = true;
			try { builder(); }
			finally { building = false; }
			foreach (GameObject g in objects.Skip(before)) g.isAsset = true;
		}

		/// <summary>Loads PlayerPrefs from the file, which PlayerPrefs.Save then writes.</summary>
		public static void UsePrefsFile(string path) { PlayerPrefs.Load(path); }

		/// <summary>Clears every object, registration, input, preference and clock.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			resources.Clear();
			visibleRenderers.Clear();
			Physics2D.contacts.Clear();
			Errors.Clear();
			pendingScene = null;
			fixedAccumulator = 0;
			QuitRequested = false;
			CursorTexture = null;
			SceneLoaded = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			PlayerPrefs.file = null;
			Screen.Reset();
			AudioListener.volume = 1f;
			Application.loadedLevelName = "";
			// Random is reseeded with 1, so every run repeats, where Unity picks a different seed
			// each launch.
			Random.generator = new System.Random(1);
		}

		// ---------------------------------------------------------------- input fed by the host

		public static void Press(KeyCode key) { Input.Press(key); }
		public static void Release(KeyCode key) { Input.Release(key); }
		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void Scroll(float value) { Input.scroll = value; }

		// ---------------------------------------------------------------- running frames

		public static void LoadScene(string name)
		{
			pendingScene = name;
			ProcessSceneLoad();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		public static void Wait(float seconds)
		{
			double end = Time.exactTime + seconds - 1e-6;
			for (int guard = 0; Time.exactTime < end && guard < 1000000; guard++)
			{
				Frame();
				if (Time.timeScale == 0f) break;
			}
		}

		public static void Frame()
		{
			// Every frame lasts exactly 0.02 s scaled by timeScale, where Unity's frame time
			// varies with the machine.
			double dt = FrameTime * Time.timeScale;
			Time.exactTime += dt;
			Time.deltaTime = (float)dt;
			RunStarts();
			fixedAccumulator += dt;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				RunStarts();
			}
			Time.deltaTime = (float)dt;
			SendMouseOver();
			CallAll("Update");
			RunInvokes();
			RunCoroutines(false);
			CallAll("LateUpdate");
			CheckVisibility();
			RunCoroutines(true);
			ProcessDestroys();
			ProcessSceneLoad();
			Input.EndFrame();
		}

		/// <summary>Every object of the scene, inactive ones too, in the order they were made.</summary>
		public static List<GameObject> Objects() { return objects.Where(g => !g.isAsset).ToList(); }

		public static List<Component> Components(GameObject g) { return g.components.Where(c => !c.destroyed).ToList(); }

		/// <summary>Looks up active scene objects without copying the list, for the Find calls.</summary>
		internal static IEnumerable<GameObject> Active(Func<GameObject, bool> match)
		{
			foreach (GameObject g in objects) if (!g.isAsset && match(g) && g.activeInHierarchy) yield return g;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in Objects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && m.enabled && !m.destroyed) list.Add(m);
				}
			}
			return list;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour m in LiveBehaviours())
			{
				if (m.started || !m.enabled || !m.gameObject.activeInHierarchy) continue;
				m.started = true;
				Call(m, "Start");
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour m in LiveBehaviours())
			{
				if (m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, message);
			}
		}

		// ---------------------------------------------------------------- messages by name

		static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				}
				found = list.ToArray();
				methodCache[key] = found;
			}
			return found;
		}

		// With an argument, a one-parameter method that takes it is preferred; a parameterless
		// method of that name is called otherwise, as SendMessage does.
		internal static bool Call(Component target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo[] methods = Methods(target.GetType(), name);
			if (hasArg)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
					{
						Run(target, m, new object[] { arg });
						return true;
					}
				}
			}
			foreach (MethodInfo m in methods)
			{
				if (m.GetParameters().Length == 0)
				{
					Run(target, m, null);
					return true;
				}
			}
			return false;
		}

		static void Run(Component target, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
			}
		}

		internal static void Log(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Send(GameObject target, string name, object arg, bool hasArg)
		{
			foreach (Component c in target.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) Call(c, name, arg, hasArg);
			}
		}

		// ---------------------------------------------------------------- lifecycle

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || building || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
			Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			if (m.enabled && !m.destroyed) Call(m, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || building || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(m); else Call(m, "OnDisable");
		}

		internal static void ActivationChanged(GameObject g, bool wasActive)
		{
			bool now = g.activeInHierarchy;
			if (now == wasActive || building || g.isAsset) return;
			foreach (MonoBehaviour m in g.GetComponentsInChildren<MonoBehaviour>())
			{
				if (!m.gameObject.activeInHierarchy) continue;
				if (now) Wake(m);
				else
				{
					coroutines.RemoveAll(c => c.owner == m);
					if (m.enabled) Call(m, "OnDisable");
				}
			}
		}

		// ---------------------------------------------------------------- invokes and coroutines

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.exactTime + delay, order = invokeOrder++ });
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => i.time <= Time.exactTime + 1e-6).OrderBy(i => i.time).ThenBy(i => i.order).ToList();
			foreach (Invocation i in due)
			{
				if (!invokes.Remove(i)) continue;
				if (i.target.destroyed) continue;
				if (!Call(i.target, i.method)) Console.WriteLine("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal static void Step(Coroutine c)
		{
			coroutines.Remove(c);
			if (c.owner.destroyed) return;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Log(e);
				return;
			}
			if (!more) return;
			object y = c.routine.Current;
			c.atEndOfFrame = y is WaitForEndOfFrame;
			// A yielded value other than WaitForSeconds or WaitForEndOfFrame resumes next frame.
			// So a yielded Coroutine is not waited for as Unity would, and WaitForFixedUpdate
			// resumes with the ordinary coroutines.
			c.resumeAt = y is WaitForSeconds ? Time.exactTime + ((WaitForSeconds)y).seconds : Time.exactTime + 1e-9;
			coroutines.Add(c);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.atEndOfFrame != endOfFrame) continue;
				if (!endOfFrame && c.resumeAt > Time.exactTime + 1e-6) continue;
				Step(c);
			}
		}

		// The scenes that use OnMouseOver (the Mothership's rooms) lay their colliders out in the
		// mouse's screen pixels.
		static void SendMouseOver()
		{
			Bounds mouse = new Bounds(Input.mousePosition, Vector3.zero);
			foreach (GameObject g in Active(g => Physics2D.Colliders(g).Any(c => c.bounds.Intersects(mouse))).ToList())
			{
				Send(g, "OnMouseOver", null, false);
			}
		}

		// ---------------------------------------------------------------- destruction and scenes

		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + delay));
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, double> p in pendingDestroys.ToArray())
			{
				if (p.Value > Time.exactTime + 1e-6) continue;
				pendingDestroys.Remove(p);
				DestroyNow(p.Key);
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent on destruction here, where Unity sends both to
		/// the scripts it destroys.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject g = (GameObject)obj;
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components) Forget(c);
				g.destroyed = true;
				if (g.transform.m_Parent != null) g.transform.m_Parent.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component c = (Component)obj;
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Transform))
			{
				obj.destroyed = true;
			}
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			invokes.RemoveAll(i => i.target == c);
			coroutines.RemoveAll(k => k.owner == c);
		}

		static void ProcessSceneLoad()
		{
			if (pendingScene == null) return;
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in Objects())
			{
				if (g.transform.m_Parent == null && !g.keepOnLoad) DestroyNow(g);
			}
			pendingDestroys.RemoveAll(p => p.Key.destroyed);
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) throw new ArgumentException("Scene '" + name + "' is not registered");
			Application.loadedLevelName = name;
			int before = objects.Count;
			building = true;
			try { builder(); }
			finally { building = false; }
			List<GameObject> created = objects.Skip(before).ToList();
			foreach (GameObject g in created)
			{
				if (!g.activeInHierarchy || g.isAsset) continue;
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Wake((MonoBehaviour)c);
			}
			if (SceneLoaded != null) SceneLoaded(name);
			foreach (GameObject g in Objects().Where(o => o.transform.root.gameObject.keepOnLoad))
			{
				if (g.activeInHierarchy) Send(g, "OnLevelWasLoaded", 0, true);
			}
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		// ---------------------------------------------------------------- visibility

		static void CheckVisibility()
		{
			foreach (GameObject g in Objects())
			{
				foreach (Component c in g.components.ToArray())
				{
					Renderer r = c as Renderer;
					if (r == null) continue;
					bool visible = r.InView;
					if (visible) visibleRenderers.Add(r);
					else if (visibleRenderers.Remove(r)) Send(g, "OnBecameInvisible", null, false);
				}
			}
			visibleRenderers.RemoveWhere(r => r.destroyed);
		}
	}
}
