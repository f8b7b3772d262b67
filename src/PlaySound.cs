/*
 * Central static audio manager: Awake builds one persistent object holding the music and effect
 * AudioSources, and static methods callable from anywhere drive them. Music runs on two channels,
 * ambient and game music. For each, pause and resume only set a flag, which Update turns into a
 * fade-out followed by a pause, or into a fade-in. Effects are requested by name through
 * playSound, which caches clips in audioClips and queues entries; Update starts those entries on
 * pooled sources from loopSources. Awake must run before any static method, since soundObject and
 * the fixed sources are created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySound : MonoBehaviour {

	public static GameObject soundObject; 
	public static AudioSource ambientSource; 
	public static AudioSource gameMusic; 
	public static AudioSource soundSource; 
	public static AudioSource smileSoundSource; 

	/// <summary>
	/// Pause flags for the music channels; setting one does not pause at once, Update fades that
	/// channel out and pauses it when its volume reaches zero.
	/// </summary>
	public static bool ambientPaused = false;
	public static bool gameMusicPaused = false;
    public static bool isLoopSoundsPaused = false;
	
	/// <summary>
	/// One pending effect request; clipNumber indexes audioClips, so an entry is only valid while
	/// that list is unchanged.
	/// </summary>
	public struct clipInfo
	{
		public int clipNumber;
		public float clipSpeed;
		public bool isLooped;
		public float clipVolume;
	}
	
	/// <summary>
	/// Pool shared by one-shot and looped effects; Update reuses the first source that is not
	/// playing and adds a new component to soundObject when all are busy, so the pool only shrinks
	/// through stopSound or deleteAllLoopSounds.
	/// </summary>
	public static List<AudioSource> loopSources = new List<AudioSource>();
	
	public static List<AudioClip> audioClips = new List<AudioClip>();
	public static List<PlaySound.clipInfo> playQueue = new List<PlaySound.clipInfo>();

	private static System.Action bef;
	
	void Awake() {


		// The static fields are set here, and DontDestroyOnLoad keeps these sources and every
		// pooled source added to the same object alive across scene changes.
		soundObject = new GameObject("SoundObject"); 
		DontDestroyOnLoad(soundObject); 
		
		ambientSource = (soundObject.AddComponent(typeof(AudioSource)) as AudioSource); 
		gameMusic = (soundObject.AddComponent(typeof(AudioSource)) as AudioSource);
		soundSource = (soundObject.AddComponent(typeof(AudioSource)) as AudioSource);
		smileSoundSource = (soundObject.AddComponent(typeof(AudioSource)) as AudioSource);

        // Button clicks go through the normal effect queue, so they obey the sound setting and
        // start on a later Update.
        WhiteButton.playSound = delegate { playSound("menu/ButtonClick", 1, false, 1); };
	}

	public static void SetPreferences() {
		
		if (ambientSource != null) {
			ambientSource.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}
		if (gameMusic != null) {
			gameMusic.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}
		
		for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].mute = !GamePreferences.gamePreferences.isSoundEnable;
		}
		
		smileSoundSource.mute = !GamePreferences.gamePreferences.isSoundEnable;
	}
	
	/// <summary>
	/// Applies the sound setting to the sound sources after it changed.
	/// </summary>
	public static void muteSounds() {
		for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].mute = !GamePreferences.gamePreferences.isSoundEnable;
		}
		if (soundSource != null) {
			soundSource.mute = !GamePreferences.gamePreferences.isSoundEnable;
		}
		if (smileSoundSource != null) {
			smileSoundSource.mute = !GamePreferences.gamePreferences.isSoundEnable;
		}
	}

	/// <summary>
	/// Applies the music setting to the ambient and battle music after it changed.
	/// </summary>
	public static void muteMusic() {
		if (ambientSource != null) {
			ambientSource.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}
		if (gameMusic != null) {
			gameMusic.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}
	}
	
	/// <summary>
	/// Starts the clip at the given volume at once; clearing ambientPaused cancels any fade-out in
	/// progress so Update will not pause this new track.
	/// </summary>
	public static void PlayAmbient(string trackName, float soundSpeed, bool needLoop, float volume) {
		ambientSource.Stop();
		ambientSource.clip = Resources.Load("Sounds/" + trackName) as AudioClip;
		
		ambientSource.volume = volume;
		ambientSource.pitch = soundSpeed;
		ambientSource.loop = needLoop;
		ambientSource.Play();

		ambientPaused = false;
	}
	/// <summary>
	/// Acts only after a pause request; if the clip is not ready the flag stays set so a later call
	/// can retry, and once cleared Update fades the volume back up to about 0.9.
	/// </summary>
	public static void ResumePlayAmbient() {
		if (ambientPaused) {
			if (ambientSource.clip.isReadyToPlay) {
				ambientSource.Play();
				ambientPaused = false;
			}
		}
	}
	
	public static void PauseAmbient() {
		ambientPaused = true;
	}
	
	public static void ResetAmbientMusic() {
		ambientPaused = false;
		ambientSource.Stop();
		ambientSource.clip = null;
	}
	
	//GAME MUSIC
	public static void PlayGameMusic(string trackName, float soundSpeed, bool needLoop, float volume) {
		gameMusic.Stop();
		gameMusic.clip = Resources.Load("Sounds/" + trackName) as AudioClip;
		
		gameMusic.volume = volume;
		gameMusic.pitch = soundSpeed;
		gameMusic.loop = needLoop;
		gameMusic.Play();
		
		gameMusicPaused = false;
	}
	public static void ResumeGameMusic() {
		if (gameMusicPaused) {
			if (gameMusic.clip.isReadyToPlay) {
				gameMusic.Play();
				gameMusicPaused = false;
			}
		}
	}
	
	public static void PauseGameMusic() {
		gameMusicPaused = true;
	}
	
	public static void ResetGameMusic() {
		gameMusicPaused = false;
		gameMusic.Stop();
		
		gameMusic.clip = null;
	}

	/// <summary>
	/// Does nothing while battle music is already playing, so repeated calls do not restart it;
	/// ambient is cut without fading and the battle theme loops at 0.125, the level Update fades
	/// game music back up to.
	/// </summary>
	public static void ChangeAmbientToBattle() {
		if (!gameMusic.isPlaying) {
			ResetAmbientMusic();
			PlayGameMusic("BattleTheme", 1f, true, 0.125f);
		}
	}
	
	public static void ChangeBattleToAmbient() {
		if (!ambientSource.isPlaying) {
			ResetGameMusic();
			PlayAmbient("MainMenuTheme", 1f, true, 1f);
		}
	}
	
	//SOUNDS
	public static void playSound(string soundName, float soundSpeed = 1f, bool needLoop = false, float volume = 1f) {
		
		// The first cached clip with a matching name is queued by its index. Nothing plays here:
		// Update starts at most one entry per frame, so three calls in one frame start over three
		// frames.
		try {
			bool haveThisClip = false;
			
			clipInfo clip = new clipInfo();
			clip.isLooped = needLoop;
			clip.clipSpeed = soundSpeed;
			clip.clipVolume = volume;
			
			for (int i = 0; i < audioClips.Count; i++) {
				if (audioClips[i].name == soundName) {
					clip.clipNumber = i;
					playQueue.Add(clip);
					haveThisClip = true;
					break;
				}
			}
			
			// A failed load adds nothing to the cache and queues nothing.
			if (!haveThisClip) {
				AudioClip loadedClip = Resources.Load("Sounds/" +soundName) as AudioClip;
				if (loadedClip != null) {
					audioClips.Add(loadedClip);
					clip.clipNumber = audioClips.Count - 1;
					playQueue.Add(clip);
				}
			}
		} catch (System.Exception ex) {
			Debug.Log(" Play sound error:  " + ex.ToString()+ "\n" + soundName);
		}
	}
	
	public static void PreloadSound(string soundName) {
		bool haveThisClip = false;
		for (int i = 0; i < audioClips.Count; i++) {
			if (audioClips[i].name == soundName) {
				haveThisClip = true;
			}
		}
		
		if (!haveThisClip) {
			AudioClip loadedClip = Resources.Load("Sounds/" +soundName) as AudioClip;
			if (loadedClip != null) {
				audioClips.Add(loadedClip);
			}
		}
	}

    public static bool isPlaying(string soundName)
    {
        if (soundSource.isPlaying && soundSource.clip.name == soundName)
        {
            return true;
        }

        for (int i = 0; i < loopSources.Count; i++)
        {
            if (loopSources[i].isPlaying && loopSources[i].clip.name == soundName)
            {
                return true;
            }
        }

        return false;
    }
	
	/// <summary>
	/// Only the first playing source with this clip name is stopped, destroyed and removed; the
	/// break means later duplicates keep playing and the indices shifted by RemoveAt are never
	/// read.
	/// </summary>
	public static void stopSound(string stopedSound) {
		for (int i = 0; i < loopSources.Count; i++) {
			if (loopSources[i].isPlaying && loopSources[i].clip.name == stopedSound) {
				loopSources[i].Stop();
				DestroyImmediate(loopSources[i]);
				loopSources.RemoveAt(i);
				break;
			}
		}
	}
	
	public static void pauseSound(string pausedSound) {
		for (int i = 0; i < loopSources.Count; i++) {
			if (loopSources[i].isPlaying && loopSources[i].clip.name == pausedSound) {
				loopSources[i].Pause();								
				break;
			}
		}
	}	
	
	/// <summary>
	/// Unlike stopSound this reaches every playing source with the name; each finishes its current
	/// pass and then stops, which frees it for reuse.
	/// </summary>
	public static void unloopSound(string sondName) {
		for (int i = 0; i < loopSources.Count; i++) {
			if (loopSources[i].isPlaying && loopSources[i].clip.name == sondName) {
				loopSources[i].loop = false;
			}
		}
	}
	
	/// <summary>
	/// Stops every pooled source, one-shots included, and removes pending looped entries so they do
	/// not start later; pending one-shots stay queued.
	/// </summary>
	public static void stopAllLoopSounds() {
        isLoopSoundsPaused = false;
        for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].Stop();
		}
		// The index advances only when nothing is removed, because RemoveAt shifts the next entry
		// into cur; for example [loop, loop, once] ends as [once], with cur staying 0 for all
		// three checks.
		int cur = 0;
		while(cur < playQueue.Count) {
			if (playQueue[cur].isLooped) {
				playQueue.RemoveAt(cur);
			} else {
				cur++;
			}
		}
	}
	
	public static void deleteAllLoopSounds() {
		for (int i = 0; i < loopSources.Count; i++) {
			DestroyImmediate(loopSources[i]);				
		}
		
		loopSources.Clear();
	}
	
	public static void pauseAllLoopSounds() {
		isLoopSoundsPaused = true;
		for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].Pause();
		}
	}
	
	public static void playAllLoopSounds() {
        isLoopSoundsPaused = false;
        for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].Play();
		}
	}

	public static void ToggleSounds() {

		GamePreferences.gamePreferences.isSoundEnable = !GamePreferences.gamePreferences.isSoundEnable;
		for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].mute = !GamePreferences.gamePreferences.isSoundEnable;
		}
		smileSoundSource.mute = !GamePreferences.gamePreferences.isSoundEnable;

		GamePreferences.SavePreferences();
	}
	
	public static void ToggleMusic() {
		GamePreferences.gamePreferences.isMusicEnable = !GamePreferences.gamePreferences.isMusicEnable;
		if (ambientSource != null) {
			ambientSource.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}
		if (gameMusic != null) {
			gameMusic.mute = !GamePreferences.gamePreferences.isMusicEnable;
		}

		GamePreferences.SavePreferences();
	}
	
	/// <summary>
	/// Each fade step is deltaTime/2, half a unit of volume per second, so ambient at 1.0 reaches 0
	/// and pauses after about 2 seconds; fade-in runs only while volume is at most 0.9, so it
	/// settles near 0.908 at 60 frames per second.
	/// </summary>
	void Update() {
		if (ambientPaused) {
			if (ambientSource.isPlaying) {
				ambientSource.volume -= Time.deltaTime / 2f;
				if (ambientSource.volume <= 0f) {
					ambientSource.Pause();
				}
			}
		} else {
			if (ambientSource.isPlaying) {
				if (ambientSource.volume <= 0.9f) {
					ambientSource.volume += Time.deltaTime / 2f;
				}
				
			}
		}	
		
		
		// Same fade for game music, but the fade-in stops just above 0.125.
		if (gameMusicPaused) {
			if (gameMusic.isPlaying) {
				gameMusic.volume -= Time.deltaTime / 2f;
				if (gameMusic.volume <= 0f) {
					gameMusic.Pause();
				}
			}
		} else {
			if (gameMusic.isPlaying) {
				if (gameMusic.volume <= 0.125f) {
					gameMusic.volume += Time.deltaTime / 2f;
				}
				
			}
		}	
	
		//SOUND EFFECTS
		if (playQueue.Count > 0) {
			// Only the head of the queue is handled each frame, and it is removed at the end
			// whether or not it played; with sound disabled a one-shot is dropped rather than
			// muted.
			if (playQueue[0].isLooped == false) {
                // SOUND
                if (GamePreferences.gamePreferences.isSoundEnable) {
					int loop = -1;
					for (int i = 0; i < loopSources.Count; i++) {
						if (!loopSources[i].isPlaying) {
							loop = i;
							break;
						}
					}

					if (loop == -1) {
						loopSources.Add(soundObject.AddComponent(typeof(AudioSource)) as AudioSource);
						loop = loopSources.Count - 1;
					}
					if (loop >= 0) {
						loopSources[loop].clip = audioClips[playQueue[0].clipNumber];
						loopSources[loop].pitch = playQueue[0].clipSpeed;
						loopSources[loop].volume = playQueue[0].clipVolume;
						loopSources[loop].loop = false;
						loopSources[loop].Play();
					}
				}
			} else {
                // Looped entries start even with sound disabled, only muted, so enabling sound
                // later makes them audible; while isLoopSoundsPaused they are discarded.
                int loop = -1;
                if (!isLoopSoundsPaused) {
                    for (int i = 0; i < loopSources.Count; i++) {
                        if (!loopSources[i].isPlaying) {
                            loop = i;
                            break;
                        }
                    }

                    if (loop == -1) {
                        loopSources.Add(soundObject.AddComponent(typeof(AudioSource)) as AudioSource);
                        loop = loopSources.Count - 1;
                    }
                    if (loop >= 0) {
                        loopSources[loop].clip = audioClips[playQueue[0].clipNumber];
                        loopSources[loop].pitch = playQueue[0].clipSpeed;
                        loopSources[loop].volume = playQueue[0].clipVolume;
                        loopSources[loop].loop = true;
                        loopSources[loop].Play();
                        loopSources[loop].mute = !GamePreferences.gamePreferences.isSoundEnable;
                    }
                }
			}
				
			playQueue.RemoveAt(0);
		}
	}
	
	public static void ClearPreloadedSounds() {
		
		for (int i = 0; i < loopSources.Count; i++) {
			loopSources[i].Stop();
			loopSources[i].clip = null;
			
		}
		
		// Unloads assets after the sources release their clips; queued entries are dropped with
		// the list, since their clip indices would no longer be valid.
		for (int i = 0; i < audioClips.Count; i++) {
			Resources.UnloadAsset(audioClips[i]);
		}
		
		audioClips.Clear();
		playQueue.Clear();
	}

	/// <summary>
	/// At call start each enabled setting is recorded under its PlayerPrefs key and switched off
	/// through its toggle, which also saves preferences. At call end a setting is switched back on
	/// only if it was recorded and is still off, and both keys are deleted; for example, music on
	/// and sound off before the call leaves only music to restore.
	/// </summary>
	public static void PhoneCallDelegate(bool isCallStarted)
	{
		if (isCallStarted)
		{
			//Mute Sounds & Music during the call
			if (GamePreferences.gamePreferences.isMusicEnable)
			{
				PlayerPrefs.SetInt("CallMusicState", 1);
				ToggleMusic();
			}
			
			if (GamePreferences.gamePreferences.isSoundEnable)
			{
				PlayerPrefs.SetInt("CallSoundState", 1);
				ToggleSounds();
			}
		}
		else
		{
			//Unmute Sounds & Music after the call
			if (PlayerPrefs.GetInt("CallMusicState", 0) == 1 && !GamePreferences.gamePreferences.isMusicEnable)
			{
				ToggleMusic();
			}
			PlayerPrefs.DeleteKey("CallMusicState");
			
			if (PlayerPrefs.GetInt("CallSoundState", 0) == 1 && !GamePreferences.gamePreferences.isSoundEnable)
			{
				ToggleSounds();
			}
			PlayerPrefs.DeleteKey("CallSoundState");
		}
	}
}
