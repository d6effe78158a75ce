using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// One volume slider of the Audio Menu. key is its level's PlayerPrefs key ("Main Music", "Sound
/// Effects" or "Master Volume"), saved as 0-100 and applied as AudioSetter applies it on start.
/// </summary>
public class AudioSetting : MonoBehaviour
{
	public string key;
	public Slider slider;

	/// <summary>
	/// The slider shows the saved level when its menu first opens.
	/// </summary>
	void Start()
	{
		LoadValue();
	}

	public void LoadValue()
	{
		slider.value = PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// The slider's OnValueChanged: saves and applies the level the slider shows.
	/// </summary>
	public void SaveValue()
	{
		int level = Mathf.RoundToInt(slider.value);
		PlayerPrefs.SetInt(key, level);

		if(key == "Main Music")
		{
			AudioMixer musicMixer = Resources.Load("Prefabs/Audio/Main Music", typeof(AudioMixer)) as AudioMixer;
			musicMixer.SetFloat("musicVol", AudioSetter.CalculateLevel(level / 100f));
		}
		if(key == "Sound Effects")
		{
			AudioMixer soundEffectsMixer = Resources.Load("Prefabs/Audio/Sound Effects", typeof(AudioMixer)) as AudioMixer;
			soundEffectsMixer.SetFloat("effectVolume", AudioSetter.CalculateLevel(level / 100f));
		}
		if(key == "Master Volume")
		{
			AudioListener.volume = level / 100f;
		}
	}
}
