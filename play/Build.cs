using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shapes the scenes and placeholder prefabs repeat: an object at a place under a parent with
/// its components, UI objects, texts and blank assets.
/// </summary>
public static class Build
{
	/// <summary>An object at a world position under parent, with a tag and components.</summary>
	public static GameObject Make(string name, Transform parent, float x, float y, string tag, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (tag != null) g.tag = tag;
		g.transform.position = new Vector3(x, y, 0);
		if (parent != null) g.transform.SetParent(parent, true);
		return g;
	}

	/// <summary>A UI object: a RectTransform placed at its anchored position inside parent.</summary>
	public static GameObject UI(string name, Transform parent, string tag = null, params Type[] components)
	{
		Type[] types = new Type[components.Length + 1];
		types[0] = typeof(RectTransform);
		components.CopyTo(types, 1);
		GameObject g = new GameObject(name, types);
		if (tag != null) g.tag = tag;
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = UI(name, parent, null, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>Sets up a component of the object, adding it when it has none.</summary>
	public static GameObject With<T>(this GameObject g, Action<T> setup = null) where T : Component
	{
		T c = g.GetComponent<T>() ?? g.AddComponent<T>();
		if (setup != null) setup(c);
		return g;
	}

	public static T Get<T>(this GameObject g) where T : Component { return g.GetComponent<T>(); }

	public static GameObject Inactive(this GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	public static GameObject Box(this GameObject g, float width, float height, bool trigger)
	{
		return g.With<BoxCollider2D>(c => { c.size = new Vector2(width, height); c.isTrigger = trigger; });
	}

	public static GameObject Circle(this GameObject g, float radius, bool trigger)
	{
		return g.With<CircleCollider2D>(c => { c.radius = radius; c.isTrigger = trigger; });
	}

	public static GameObject Sprite(this GameObject g) { return g.With<SpriteRenderer>(r => r.sprite = Asset<Sprite>(g.name)); }

	public static List<T> List<T>(params T[] items) { return new List<T>(items); }

	public static T Asset<T>(string name) where T : UnityEngine.Object, new()
	{
		return new T { name = name };
	}

	/// <summary>A placeholder prefab, registered under its Resources path when it has one.</summary>
	public static GameObject Prefab(string path, GameObject root)
	{
		if (path != null) Host.RegisterResource(path, root);
		return root;
	}
}
