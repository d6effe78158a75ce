using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A health or shield chunk image that fades out and is destroyed when the point is lost.
/// </summary>
public class FadeInUI : MonoBehaviour
{
	public float fadeTime = 0.5F;

	public void StartLerp()
	{
		Color start = GetComponent<Image>().color;
		iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", new Color(start.r, start.g, start.b, 0),
			"time", fadeTime, "onupdate", "OnColorUpdated"));
		Destroy(gameObject, fadeTime);
	}

	void OnColorUpdated(Color color)
	{
		GetComponent<Image>().color = color;
	}
}
