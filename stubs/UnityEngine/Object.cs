// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// lifetime, lookup and cloning as the engine does them, with only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		Object Owner { get { return this is Component ? ((Component)this).m_GameObject : this; } }
		public string name { get { return Owner.m_Name; } set { Owner.m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			// Marks the root, so a call on a child keeps its whole tree; Unity's DontDestroyOnLoad
			// works only for root objects or components on them, and warns otherwise.
			GameObject g = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (g) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Clone(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Cloner.Clone(original, null);
			Transform t = copy is Component ? ((Component)(Object)copy).transform : ((GameObject)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool m_Active = true;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
			Transform t = rect ? new RectTransform() : new Transform();
			t.m_GameObject = this;
			components.Add(t);
			Host.objects.Add(this);
			foreach (Type type in types)
			{
				if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			Host.ActivationChanged(this, was);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		/// <summary>
		/// Includes components on inactive child objects; Unity's GetComponentsInChildren without
		/// includeInactive skips inactive ones.
		/// </summary>
		internal List<T> GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) found.Add((T)c);
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.Defaults(c);
			c.m_GameObject = this;
			components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public void SendMessage(string methodName) { Host.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, value, true); }

		/// <summary>
		/// Matches the whole name only; Unity's Find also takes a slash-separated path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.Active(g => g.name == name).FirstOrDefault();
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.Active(g => g.tag == tag).FirstOrDefault();
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.Active(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Host.EnabledChanged(this);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal double resumeAt;
		internal bool atEndOfFrame;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Host.invokes.Exists(i => i.target == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = this };
			Host.Step(c);
			return c;
		}

		/// <summary>
		/// Writes straight to the console; Unity's print logs through Debug.Log.
		/// </summary>
		public static void print(object message) { Console.WriteLine(message); }
	}

	/// <summary>
	/// Copies a hierarchy as Instantiate does: new components with the original's public and
	/// [SerializeField] field values, and references into the copied hierarchy remapped.
	/// </summary>
	static class Cloner
	{
		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> created = new List<Component>();
			GameObject copy = CopyObjects(source, map, created);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			foreach (Component c in created) Host.ComponentAdded(c);
			return (T)map[original];
		}

		static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map, List<Component> created)
		{
			bool rect = source.transform is RectTransform;
			GameObject copy = rect ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.tag = source.tag;
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocal(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Defaults(n);
				n.m_GameObject = copy;
				copy.components.Add(n);
				created.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				GameObject childCopy = CopyObjects(child.gameObject, map, created);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every public instance field qualifies, readonly and [NonSerialized] ones
					// included; Unity serializes neither, so its copies do not take their values.
					if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
				}
			}
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialized(from.GetType())) f.SetValue(to, Map(f.GetValue(from), map));
		}

		/// <summary>Serialized strings and lists are never null in Unity: empty until set.</summary>
		internal static void Defaults(Component c)
		{
			foreach (FieldInfo f in Serialized(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : value;
			IList list = value as IList;
			// Other references, such as an instance of a [Serializable] class, end up shared by
			// original and copy; Unity's Instantiate gives the copy its own instance.
			if (list == null) return value;
			IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				if (value is Array) copy[i] = Map(list[i], map); else copy.Add(Map(list[i], map));
			}
			return copy;
		}
	}
}
