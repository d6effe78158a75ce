/*
 * Keeps one persistent music player across scenes. Each copy records its creation time, and a copy
 * newer than any other with the same tag destroys itself. It loads every AudioClip under
 * Resources/Music into a list and plays the clip at currentTrackNumber, fading the volume with
 * iTween.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicController : MonoBehaviour 
{
	
	AudioSource audio;
	public float timeCreated;

	List<AudioClip> audioTrack;
	public int currentTrackNumber;

	void Start () 
	{
		timeCreated = Time.time;
		audio = GetComponent<AudioSource>();
		DestroyIfNew();
		DontDestroyOnLoad(gameObject);
		GetAudioTracks();
		// Index 1 is the second loaded clip, so at least two clips must be present.
		currentTrackNumber = 1;
		PlayTrack();
	}

	public void FadeOutMusic()
	{
		// Skips the fade when the current clip is already the selected track, so the music keeps
		// playing.
		if(currentTrackNumber < audioTrack.Count && audio.clip == audioTrack[currentTrackNumber])
		{
			return;
		}else{
			iTween.AudioTo(gameObject, 0f, 1f, 1f);
		}
	}

	public void PlayTrack()
	{
		// If the selected clip is already playing, it is not restarted.
		if(audio.clip == audioTrack[currentTrackNumber])
		{
			return;
		}else{
			audio.clip = audioTrack[currentTrackNumber];
			audio.Play();
			iTween.AudioTo(gameObject, 1f, 1f, 1f);
		}
	}

	void DestroyIfNew()
	{
		GameObject[] oldMusicControllers = GameObject.FindGameObjectsWithTag(gameObject.tag);

		foreach(GameObject oldMusicController in oldMusicControllers)
		{
			if(oldMusicController == gameObject)
			{
				continue;
			}else{
				if(timeCreated > oldMusicController.GetComponent<MusicController>().timeCreated)
				{
					Destroy(gameObject);
					break;
				}
			}
		}
	}

	void GetAudioTracks()
	{	
		Object[] audio = Resources.LoadAll("Music/", typeof(AudioClip));
		audioTrack = new List<AudioClip>();
		foreach(AudioClip clip in audio)
		{
			audioTrack.Add(clip);
		}	
	}

}
