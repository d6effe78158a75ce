// Stand-in for the iTween tweening plug-in: only the calls the game makes.
// Each call adds an iTween component to the target; it runs the tween in Update with
// Time.deltaTime and removes itself when the tween ends. Destroying it stops the tween.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuart }

	// What this component tweens: "color" while ValueTo tweens a Color, "value" for other
	// ValueTo tweens, and "rotate", "shakeposition", "shakescale", "punchscale", "scale" or
	// "audio" for the other calls.
	public string method;

	enum Kind { None, Value, Rotate, ShakePosition, ShakeScale, PunchScale, Scale, Audio }

	Kind kind;
	float duration;
	float elapsed;
	EaseType ease;
	bool finished;

	// ValueTo
	object from;
	object to;
	string onUpdate;

	// RotateBy: degrees in total and so far. ScaleTo: start and end scale.
	// Shakes and punches: the amount.
	float totalDegrees;
	float rotatedDegrees;
	Vector3 startVector;
	Vector3 endVector;

	// AudioTo
	AudioSource audioSource;
	float startVolume;
	float endVolume;

	// Shakes and punches move the value by an offset around a base value, which follows any
	// other change made to the value meanwhile, and is put back at the end.
	bool offsetApplied;
	Vector3 baseValue;
	Vector3 lastOffset;
	Vector3 lastSet;

	/// <summary>Pairs the arguments up as key, value, key, value...</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Keys from, to (float, int, Color, Vector2 or Vector3), time, onupdate, easetype. Each frame
	/// sends onupdate to the target with the eased value, of the type of from.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		object start = args["from"];
		if (!(start is float || start is int || start is Color || start is Vector2 || start is Vector3))
		{
			throw new System.ArgumentException("iTween.ValueTo: 'from' must be a float, int, Color, Vector2 or Vector3");
		}
		object end = SameTypeAs(args["to"], start);
		iTween tween = Launch(target, Kind.Value, start is Color ? "color" : "value", args["time"], args["easetype"]);
		tween.from = start;
		tween.to = end;
		tween.onUpdate = args["onupdate"] as string;
	}

	/// <summary>Key z in whole turns: turns the target about z by z * 360 degrees over time.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Rotate, "rotate", args["time"], args["easetype"]);
		tween.totalDegrees = args["z"] == null ? 0f : System.Convert.ToSingle(args["z"]) * 360f;
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, "shakeposition", time, null).endVector = amount;
	}

	public static void ShakeScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeScale, "shakescale", time, null).endVector = amount;
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.PunchScale, "punchscale", time, null).endVector = amount;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		iTween tween = Launch(target, Kind.Scale, "scale", time, null);
		tween.startVector = target.transform.localScale;
		tween.endVector = scale;
	}

	/// <summary>Tweens the volume of the target's AudioSource (the pitch is not tweened).</summary>
	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		iTween tween = Launch(target, Kind.Audio, "audio", time, null);
		tween.audioSource = target.GetComponent<AudioSource>();
		tween.startVolume = tween.audioSource ? tween.audioSource.volume : 0f;
		tween.endVolume = volume;
	}

	static iTween Launch(GameObject target, Kind kind, string method, object time, object easeType)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.method = method;
		tween.duration = time == null ? 1f : System.Convert.ToSingle(time);
		tween.ease = ReadEase(easeType);
		return tween;
	}

	static EaseType ReadEase(object value)
	{
		if (value is EaseType easeType)
		{
			return easeType;
		}
		if (value is string name && System.Enum.TryParse(name, out EaseType parsed))
		{
			return parsed;
		}
		return EaseType.linear;
	}

	static object SameTypeAs(object value, object like)
	{
		if (like is float) return System.Convert.ToSingle(value);
		if (like is int) return System.Convert.ToInt32(value);
		if (like is Vector2 && value is Vector3 vector3) return (Vector2)vector3;
		if (like is Vector3 && value is Vector2 vector2) return (Vector3)vector2;
		if (value == null || value.GetType() != like.GetType())
		{
			throw new System.ArgumentException("iTween.ValueTo: 'to' must be of the type of 'from'");
		}
		return value;
	}

	void Update()
	{
		if (kind == Kind.None)
		{
			// Not started by one of the calls above (e.g. a copy made by Instantiate).
			Destroy(this);
			return;
		}
		if (finished)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (t >= 1f)
		{
			finished = true;
			Destroy(this);
		}
	}

	void Apply(float t)
	{
		float e = Ease(t);
		switch (kind)
		{
			case Kind.Value:
				if (!string.IsNullOrEmpty(onUpdate))
				{
					gameObject.SendMessage(onUpdate, t >= 1f ? to : Interpolate(from, to, e));
				}
				break;
			case Kind.Rotate:
				float degrees = t >= 1f ? totalDegrees : totalDegrees * e;
				transform.Rotate(new Vector3(0f, 0f, degrees - rotatedDegrees));
				rotatedDegrees = degrees;
				break;
			case Kind.Scale:
				transform.localScale = t >= 1f ? endVector : (Vector3)Interpolate(startVector, endVector, e);
				break;
			case Kind.Audio:
				if (audioSource)
				{
					audioSource.volume = t >= 1f ? endVolume : startVolume + (endVolume - startVolume) * e;
				}
				break;
			case Kind.ShakePosition:
			case Kind.ShakeScale:
				// A random offset within the amount, dying away to none at the end.
				float fade = 1f - t;
				ApplyOffset(new Vector3(Random.Range(-1f, 1f) * endVector.x * fade,
										Random.Range(-1f, 1f) * endVector.y * fade,
										Random.Range(-1f, 1f) * endVector.z * fade));
				break;
			case Kind.PunchScale:
				// Out by the amount, then a dying swing back and forth to none at the end.
				float swing = t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 3f) * (1f - t);
				ApplyOffset(new Vector3(endVector.x * swing, endVector.y * swing, endVector.z * swing));
				break;
		}
	}

	float Ease(float t)
	{
		if (ease == EaseType.easeInOutQuart)
		{
			return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (1f - t) * (1f - t) * (1f - t) * (1f - t);
		}
		return t;
	}

	static object Interpolate(object a, object b, float e)
	{
		switch (a)
		{
			case float f:
				return f + ((float)b - f) * e;
			case int i:
				return Mathf.RoundToInt(i + ((int)b - i) * e);
			case Color c:
				Color d = (Color)b;
				return new Color(c.r + (d.r - c.r) * e, c.g + (d.g - c.g) * e,
								 c.b + (d.b - c.b) * e, c.a + (d.a - c.a) * e);
			case Vector2 v:
				Vector2 w = (Vector2)b;
				return new Vector2(v.x + (w.x - v.x) * e, v.y + (w.y - v.y) * e);
			default:
				Vector3 p = (Vector3)a;
				Vector3 q = (Vector3)b;
				return new Vector3(p.x + (q.x - p.x) * e, p.y + (q.y - p.y) * e, p.z + (q.z - p.z) * e);
		}
	}

	void ApplyOffset(Vector3 offset)
	{
		Vector3 current = kind == Kind.ShakePosition ? transform.position : transform.localScale;
		if (!offsetApplied)
		{
			baseValue = current;
		}
		else if (current != lastSet)
		{
			// Something else moved it since the last frame: keep that change.
			baseValue = current - lastOffset;
		}
		offsetApplied = true;
		lastOffset = offset;
		lastSet = baseValue + offset;
		if (kind == Kind.ShakePosition)
		{
			transform.position = lastSet;
		}
		else
		{
			transform.localScale = lastSet;
		}
	}
}
