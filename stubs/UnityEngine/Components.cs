// Stand-in for Unity's rendering, camera, audio, animation and particle components and the
// blank assets they use (Sprite, Texture2D, AudioClip, RuntimeAnimatorController, AudioMixer).
// Nothing is drawn or heard: each keeps the state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Texture2D : Object
	{
		public int width = 32, height = 32;
	}
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>What the last visibility pass found, as Unity reports the last render.</summary>
		public bool isVisible { get { return Host.visibleRenderers.Contains(this); } }

		/// <summary>True while the renderer lies inside the main camera's view.</summary>
		internal bool InView
		{
			get
			{
				// Only the main camera counts here, where Unity counts any camera, the Scene
				// view's included.
				Camera cam = Camera.main;
				if (!enabled || destroyed || !gameObject.activeInHierarchy || cam == null) return false;
				Bounds b = bounds;
				Vector3 local = cam.Local(b.center);
				return Mathf.Abs(local.x) <= cam.HalfWidth + b.extents.x && Mathf.Abs(local.y) <= cam.orthographicSize + b.extents.y;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;

		public override Bounds bounds
		{
			get
			{
				Vector2 size = sprite == null ? Vector2.zero : sprite.size;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
			}
		}
	}

	/// <summary>An orthographic camera; screen points are pixels of the Screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		internal float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>A world point in the camera's own axes, from its centre.</summary>
		internal Vector3 Local(Vector3 position) { return transform.rotation.Inverse() * (position - transform.position); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Local(position);
			return new Vector3((local.x / HalfWidth + 1) / 2 * Screen.width, (local.y / orthographicSize + 1) / 2 * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * HalfWidth, (position.y / Screen.height * 2 - 1) * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Play only sets the flag, and isPlaying stays true until Stop, where Unity's turns false
		/// when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>
		/// Does nothing here.
		/// </summary>
		public void Play(int stateNameHash) { }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Does nothing here.
		/// </summary>
		public void Stop() { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>
		/// Always returns true here, where Unity returns false for a name the mixer does not
		/// expose.
		/// </summary>
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		public int value;
		public List<OptionData> options = new List<OptionData>();
	}
}
