/*
 * Owns the configured sounds, keyed by clip name, and drives them once per frame from LateUpdate.
 * Setup waits for the first LateUpdate, which reads the music and effects preferences, registers
 * callbacks for later changes to them, and gives each sound its own AudioSource cloned from a
 * template. Other code reaches the component through the lazily found static instance and calls
 * StartSound or StopSound. These only set request counters and flags, and the next LateUpdate
 * turns them into playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundFactory : MonoBehaviour
{
    public GameObject audioSourceTemplate;

    public Sound[] soundDefs;
    private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
    private bool isReady;   // False until AudioSources have been set up, as the constructor seems to run too early...
    private bool playMusic;
    private bool playSfx;

    private bool isStarted;
    private bool isDying;
    private bool isPaused;

    #region Singleton
    private static SoundFactory s_Instance;
    #endregion

    private PreferencesCallback GetMusicDelegate()
    {
        return delegate(object v)
        {
            // StartMusic and StopMusic also set playMusic before the enabled state below is worked
            // out.
            if (((bool)v))
            {
                StartMusic();
            }
            else
            {
                StopMusic();
            }
            // A disabled component gets no LateUpdate, so turning both preferences off halts all
            // per-frame sound updates.
            this.enabled = (playSfx || playMusic);
        };
    }

    private PreferencesCallback GetSFXDelegate()
    {
        return delegate(object v)
        {
            playSfx = (bool)v;
            this.enabled = (playSfx || playMusic);
        };
    }


    public virtual void OnStart()
    {
        // Allows sub-classes to perform "start" tasks
    }

    public void Initialize()
    {
        playMusic = GameConfig.instance.GetPref("pm", true);
        GameConfig.instance.AddPrefCallback("pm", GetMusicDelegate());
        playSfx = GameConfig.instance.GetPref("ps", true);
        GameConfig.instance.AddPrefCallback("ps", GetSFXDelegate());

        // Initialize all of the audio sources.
        foreach (Sound sd in soundDefs)
        {
            sd.factory = this;
            // Need to create a new audio source for each clip...
            if (sd.sound != null)
            {
                // A later definition with the same clip name replaces the earlier one in the map,
                // though each still gets its own source.
                sounds[sd.sound.name] = sd;
                GameObject go = (GameObject)Instantiate(audioSourceTemplate, Vector3.zero, Quaternion.identity);
                sd.SetAudioSource(go.audio);
                // Wake-started sounds are started here only when music is on, whether or not they
                // are marked as music.
                if (sd.startOnWake && playMusic)
                {
                    sd.Update();
                }
            }
        }
        
        isReady = true;
    }

    public void Start()
    {
        // The flag limits OnStart to one call even if Start is invoked again.
        if (!isStarted)
        {
            isStarted = true;
            OnStart();
        }
    }

    public virtual void OnDestroy() {
        // Allows sub-classes to perform "cleanup" tasks
    }

    public void SelfDestruct()
    {
        if (!isDying)
        {
            isDying = true;
            OnDestroy();
            Destroy(this.gameObject);
        }
    }

    void StartMusic()
    {
        playMusic = true;
        foreach (Sound sd in soundDefs)
        {
            // Update restarts these because they are wake-started.
            if (sd.sound != null && sd.startOnWake && sd.isMusic)
            {
                sd.Update();
            }
        }
    }

    void StopMusic()
    {
        playMusic = false;
        foreach (Sound sd in soundDefs)
        {
            // Every music sound is stopped, not only the wake-started ones.
            if (sd.sound != null && sd.isMusic)
            {
                sd.Stop();
            }
        }
    }

    public void StartSound(string name, Vector3 pos)
    {
        // Requests made before the first LateUpdate has run Initialize are dropped.
        if (!isReady)
        {
            return;
        }
		
        if (sounds.ContainsKey(name))
        {
            Sound sound = sounds[name];
            if ((sound.isMusic && playMusic) || (!sound.isMusic && playSfx))
            {
                // Each call in a frame adds one; three calls give polyphony 3 at the next Update,
                // raising the volume.
                sound.nextPolyphony++;
                sound.wasStartRequested = true;
                // LateUpdate only updates music that is wake-started, so this keeps the music
                // sound updating.
                if (sound.isMusic)
                    sound.startOnWake = true;
            }
            else if (sound.chainSound != "")
            {
                // Force continuous playback in the event that the main sound doesn't play
                // (used for ambient sounds that call music)...
                sounds[sound.chainSound].startOnWake = true;
            }
        }
        else
        {
            Debug.LogWarning("Couldn't find sound named '" + name + "'!");
        }
    }

    public void StopSound(string name, Vector3 pos)
    {
        // Stops are dropped while effects are off, music sounds included.
        if (!playSfx || !isReady)
        {
            return;
        }
        if (sounds.ContainsKey(name))
        {
            Sound sound = sounds[name];
            
            sound.wasStopRequested = true;
        }
        else
        {
            Debug.LogWarning("Couldn't find sound named '" + name + "'!");
        }
    }
    
    private void UpdatePauseState(bool pauseState) {
        // State changes only on a real transition, so repeating the same pause state does nothing.
        if (pauseState && !isPaused) {
            isPaused = true;
            foreach (Sound s in sounds.Values) {
                s.paused = true;
            }
        } else if (!pauseState && isPaused) {
            isPaused = false;
            foreach (Sound s in sounds.Values) {
                s.paused = false;
            }
        }
    }
    
    void LateUpdate()
    {
        if (!isReady)
        {
            Initialize();
        }
        else
        {
            foreach (Sound s in sounds.Values)
            {
                // Effects are updated every frame while on, which also consumes and resets their
                // request counters.
                bool shouldPlay =
                   (playMusic && s.isMusic && s.startOnWake) ||
                   (playSfx && !s.isMusic);
                if (shouldPlay)
                {
                    s.Update();
                }
            }
        }
    }

    #region Singleton
    public static SoundFactory instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The found component is cached until OnApplicationQuit clears it.
                s_Instance = (SoundFactory)GameObject.FindObjectOfType(typeof(SoundFactory));
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
        // release reference on exit
    }
    #endregion
}
