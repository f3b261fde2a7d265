/*
 * Central sound player, kept as a lazily created singleton that survives scene loads. One-shot
 * effects play through an AudioSource on the scene's AudioListener. Music plays through a single
 * source added to the manager's own object. Longer effects use either one fixed child source or
 * child sources keyed by channel number. Before making sound, the play paths check the player's
 * SFX or BGM setting through PlayerDataManager. Fades use DOTween tweens, and a new fade replaces
 * any fade still running on the same source.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Created on the first playBGM call. Until then the BGM getters return fallbacks: -1, null or
	/// false.
	/// </summary>
	private AudioSource bgmAudioSource;
	public AudioSource audioSource1;
	/// <summary>
	/// Maps a channel number to its own child AudioSource. playDedicatedClipV2 creates each entry
	/// on first use, and the channel keeps that source from then on.
	/// </summary>
	public Dictionary<int, AudioSource> dedicatedAudioSource;

	/// <summary>
	/// Static, so the static playOneShot calls can share it. Unity's == reports a destroyed
	/// listener as null, so a listener lost with its scene triggers a new search.
	/// </summary>
	public static AudioListener audioListener;

	private AudioBank audioBank;
	private static PlayerDataManager pdm;

	private Tweener bgmFadeTweener;
	private Tweener dedicatedAudio1FadeTweener;

	/// <summary>
	/// Only the Instance getter assigns this field. An AudioManager placed in a scene by hand is
	/// not picked up as the singleton.
	/// </summary>
	private static AudioManager instance = null;
	public static AudioManager Instance {
		get 
		{ 
			if (instance == null) 
			{
				// On first access this creates the object, attaches the AudioBank prefab as a
				// child and marks the object DontDestroyOnLoad, so the bank persists along with
				// the manager.
				var go = new GameObject(); 
				instance = go.AddComponent<AudioManager>();
				go.name = "singleton_audiomanager";
				
				instance.getAudioBank();

				DontDestroyOnLoad(go);
			}
			
			return instance; 
		}
	}

	/*--------------------------------
	//- ONE SHOT CLIPS
	//--------------------------------*/ 
	public static AudioSource playOneShot(AudioClip clip)
	{
		// Defaults to pitch 1 and volume 1.
		return playOneShot(clip, 1.0f, 1.0f);
	}

	public static AudioSource playOneShot(AudioClip clip, float cPitch)
	{
		return playOneShot(clip, cPitch, 1.0f);
	}

	public static AudioSource playOneShot(AudioClip clip, float cPitch, float cVolume)
	{
		// With SFX turned off this returns null, so callers must handle a null source.
		if (getPdm().playerData.settingSFX == false) return null;

		if (clip != null) 
		{
			// Looks for the listener in this order: an AudioListener under the object tagged
			// PlayerCamera, or else any AudioListener in the scene. If neither exists, the method
			// returns null and plays nothing.
			if (AudioManager.audioListener == null)
			{
				GameObject playerCameraGameObject = GameObject.FindGameObjectWithTag("PlayerCamera");
				if (playerCameraGameObject == null)
				{
					AudioManager.audioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
				}
				else
				{
					AudioManager.audioListener = playerCameraGameObject.GetComponentInChildren<AudioListener>();
				}
			}
			if (AudioManager.audioListener != null)
			{
				// Reuses the AudioSource on the listener's object, adding one if it is missing.
				// Several one-shots share this source, so the pitch set here also changes
				// one-shots still playing on it.
				AudioSource playerCameraAudio = AudioManager.audioListener.audio;
				if (playerCameraAudio == null) 
				{
					playerCameraAudio = AudioManager.audioListener.gameObject.AddComponent<AudioSource>();
				}
				float volume = cVolume;
				// A volume of zero or below is raised to 0.1, so a requested volume of 0 or -1
				// still plays quietly at 0.1.
				if (volume <= 0)
				{
					volume = 0.1f;
				}
				float pitch = cPitch;
				playerCameraAudio.rolloffMode = AudioRolloffMode.Linear;
				playerCameraAudio.pitch = pitch;
				playerCameraAudio.PlayOneShot(clip, volume);
				return playerCameraAudio;
			}
		}
		return null;
	}

	public AudioBank getAudioBank()
	{
		if (audioBank == null)
		{
			// Loaded as a child of the manager, so the bank lives as long as the manager does.
			GameObject go = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/AudioBank", transform);
			audioBank = go.GetComponent<AudioBank>();
		}
		return audioBank;
	}

	private static PlayerDataManager getPdm()
	{
		if (pdm == null)
		{
			pdm = PlayerDataManager.Instance;
		}
		return pdm;
	}

	/*--------------------------------
	//- BGM
	//--------------------------------*/ 
	public void setBGMVolume(float volumeValue)
	{
		if (bgmAudioSource != null)
		{
			bgmAudioSource.volume = volumeValue;
		}
	}

	/// <summary>
	/// The clip, volume and loop are stored even when BGM is turned off, so getLoadedBGMClip
	/// returns the clip although nothing plays. A null clip leaves the previous clip and settings
	/// unchanged.
	/// </summary>
	public void playBGM(AudioClip bgmClip, float volume = 1.0f, bool isLoop = true)
	{
		if (bgmAudioSource == null)
		{
			bgmAudioSource = gameObject.AddComponent<AudioSource>();
		}

		if (bgmClip != null) 
		{
			bgmAudioSource.volume = volume;
			bgmAudioSource.loop = isLoop;
			bgmAudioSource.rolloffMode = AudioRolloffMode.Linear;
			bgmAudioSource.clip = bgmClip;
			bgmAudioSource.playOnAwake = false;
			if (getPdm().playerData.settingBGM == true)
			{
				bgmAudioSource.Play();
			}
		}
	}

	public void stopBGM()
	{
		if (bgmAudioSource != null)
		{
			bgmAudioSource.Stop();
		}
	}

	public void pauseBGM()
	{
		if (bgmAudioSource != null)
		{
			bgmAudioSource.Pause();
		}
	}

	public float getBGMPlaybackTimeLapsed()
	{
		if (bgmAudioSource != null)
		{
			return bgmAudioSource.time;
		}
		return -1.0f;
	}

	public AudioClip getLoadedBGMClip()
	{
		if (bgmAudioSource != null)
		{
			return bgmAudioSource.clip;
		}
		return null;
	}

	public bool isBGMPlaying()
	{
		if (bgmAudioSource != null)
		{
			return bgmAudioSource.isPlaying;
		}
		return false;
	}

	public void fadeBGM(float fadeTo, float duration, TweenCallback callback = null)
	{
		// Kill previous tweensor if needed
		if (bgmFadeTweener != null)
		{
			// Kill without the complete flag does not run the old tween's OnComplete, so a
			// callback passed to an earlier fade never fires once it is replaced.
			bgmFadeTweener.Kill();
		}

		// With no source or with BGM turned off, no fade starts and the callback is never called.
		if (bgmAudioSource != null && getPdm().playerData.settingBGM == true)
		{
			bgmFadeTweener = bgmAudioSource.DOFade(fadeTo, duration).OnComplete(callback);
		}
	}


	/*--------------------------------
	//- DEDICATED CLIP
	//--------------------------------*/ 
	public AudioSource playDedicatedClipV2(int clipChannel, AudioClip clip, float volume = 1.0f, bool isLoop = false)
	{
		if (getPdm().playerData.settingSFX == false) return null;

		if (dedicatedAudioSource == null) dedicatedAudioSource = new Dictionary<int, AudioSource>();
		AudioSource tempAudioSource = null;
		// The first use of a channel creates a child object with a source that does not play on
		// awake.
		if (!dedicatedAudioSource.ContainsKey(clipChannel))
		{
			GameObject go = new GameObject("DedicatedAudioSrc_1");
			go.transform.SetParent(gameObject.transform);
			tempAudioSource = go.AddComponent<AudioSource>();
			tempAudioSource.playOnAwake = false;
			dedicatedAudioSource.Add(clipChannel, tempAudioSource);
		}
		else
		{
			tempAudioSource = dedicatedAudioSource[clipChannel];
		}

		// A null clip still returns the channel's source, unchanged and not playing.
		if (clip != null) 
		{
			tempAudioSource.volume = volume;
			tempAudioSource.rolloffMode = AudioRolloffMode.Linear;
			tempAudioSource.loop = isLoop;
			tempAudioSource.clip = clip;
			if (getPdm().playerData.settingSFX == true)
			{
				tempAudioSource.Play();
			}
		}

		return tempAudioSource;
	}

	/// <summary>
	/// An unknown channel, or no channels created yet, does nothing.
	/// </summary>
	public void stopDedicatedClipV2(int clipChannel)
	{
		if (dedicatedAudioSource == null) return;

		if (dedicatedAudioSource.ContainsKey(clipChannel))
		{
			dedicatedAudioSource[clipChannel].Stop();
		}
	}

	public bool isDedicatedClipPlayingV2(int clipChannel)
	{
		if (dedicatedAudioSource == null) return false;

		if (dedicatedAudioSource.ContainsKey(clipChannel))
		{
			return dedicatedAudioSource[clipChannel].isPlaying;
		}
		return false;
	}

	/*--------------------------------
	//- DEDICATED AUDIO 1
	//--------------------------------*/ 
	public void playDedicatedClip(AudioClip clip, 
		float volume = 1.0f, 
		bool isLoop = false)
	{
		if (getPdm().playerData.settingSFX == false) return;

		// This single fixed source is separate from the V2 channel sources. It is created on first
		// use as a child of the manager.
		if (audioSource1 == null)
		{
			GameObject go = new GameObject("DedicatedAudioSrc_1");
			go.transform.SetParent(gameObject.transform);
			audioSource1 = go.AddComponent<AudioSource>();
			audioSource1.playOnAwake = false;
		}

		if (clip != null) 
		{
			audioSource1.volume = volume;
			audioSource1.rolloffMode = AudioRolloffMode.Linear;
			audioSource1.loop = isLoop;
			audioSource1.clip = clip;
			if (getPdm().playerData.settingSFX == true)
			{
				audioSource1.Play();
			}
		}
	}

	public void stopDedicatedClip()
	{
		if (audioSource1 != null)
		{
			audioSource1.Stop();
		}
	}

	public bool isDedicatedClipPlaying()
	{
		if (audioSource1 != null)
		{
			return audioSource1.isPlaying;
		}
		return false;
	}

	public float getDedicatedClipPlaybackTimeLapsed()
	{
		if (audioSource1 != null)
		{
			return audioSource1.time;
		}
		// -1 means the source has not been created yet.
		return -1.0f;
	}

	public void fadeDedicatedAudio1(float fadeTo, float duration, TweenCallback callback = null)
	{
		// Kill previous tweensor if needed
		if (dedicatedAudio1FadeTweener != null)
		{
			dedicatedAudio1FadeTweener.Kill();
		}

		// No fade starts and the callback is not called when SFX is off or the source does not
		// exist yet.
		if (audioSource1 != null && getPdm().playerData.settingSFX == true)
		{
			dedicatedAudio1FadeTweener = audioSource1.DOFade(fadeTo, duration).OnComplete(callback);
		}
	}

}
