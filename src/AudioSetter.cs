/*
 * Applies saved volume levels at Start to the music and sound-effect mixers loaded from Resources,
 * and to the global listener volume. On the first run it writes 50 for all three instead. Levels
 * are stored in PlayerPrefs as whole numbers from 0 to 100 and divided by 100 before use, and the
 * mixer values also go through CalculateLevel. SetDefaultValues repeats the first-run reset on
 * demand and makes the three sliders reload.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioSetter : MonoBehaviour
{
    AudioMixer musicMixer;
    AudioMixer soundEffectsMixer;

    private void Start()
    {
        GetMixers();
        LoadAudioLevels();
    }

    private void GetMixers()
    {
        musicMixer = Resources.Load("Prefabs/Audio/Main Music", typeof(AudioMixer)) as AudioMixer;
        soundEffectsMixer = Resources.Load("Prefabs/Audio/Sound Effects", typeof(AudioMixer)) as AudioMixer;
    }

    public void SetDefaultValues(GameObject sliderHolder)
    {
        musicMixer.SetFloat("musicVol", CalculateLevel(0.5f));
        soundEffectsMixer.SetFloat("effectVolume", CalculateLevel(0.5f));
        AudioListener.volume = 0.5f;
        SaveStartVolume();

        SetSliderValues(sliderHolder);
    }

    void SetSliderValues(GameObject holder)
    {
        for (int i = 0; i < 3; i++)
        {
            // Walks a fixed child path under each of the holder's first three children, so the
            // holder needs at least three children laid out this way, each ending in an
            // AudioSetting.
            holder.transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetComponent<AudioSetting>().LoadValue();
        }
    }

    private void LoadAudioLevels()
    {
        // Takes the default branch only while no firstTimePlaying key exists yet; otherwise the
        // three stored 0–100 values are read back.
        if (!PlayerPrefs.HasKey("firstTimePlaying"))
        {
            musicMixer.SetFloat("musicVol", CalculateLevel(0.5f));
            soundEffectsMixer.SetFloat("effectVolume", CalculateLevel(0.5f));
            AudioListener.volume = 0.5f;
            SaveStartVolume();
            PlayerPrefsX.SetBool("firstTimePlaying", false);
        }
        else
        {
            musicMixer.SetFloat("musicVol", CalculateLevel(PlayerPrefs.GetInt("Main Music") / 100f));

            soundEffectsMixer.
                SetFloat("effectVolume", CalculateLevel(PlayerPrefs.GetInt("Sound Effects") / 100f));
            AudioListener.volume = PlayerPrefs.GetInt("Master Volume") / 100f;
        }
    }

    void SaveStartVolume()
    {
        PlayerPrefs.SetInt("Main Music", Mathf.RoundToInt(50));
        PlayerPrefs.SetInt("Sound Effects", Mathf.RoundToInt(50));
        PlayerPrefs.SetInt("Master Volume", Mathf.RoundToInt(50));
    }

    /// <summary>
    /// Maps a 0–1 fraction linearly onto -15..0 and replaces the bottom value -15 with -80: 0.5
    /// gives -7.5, 1 gives 0, and 0 gives -80.
    /// </summary>
    public static float CalculateLevel(float value)
    {
        float level = value * 15;
        level = -15 + level;
        if (level == -15)
        {
            level = -80;
        }
        return level;
    }
}
