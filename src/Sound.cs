/*
 * One sound clip with its own AudioSource, driven once per frame by its factory. Callers only
 * raise the request counter and flags between frames. Update turns them into the current
 * polyphony, a volume, and a play, stop or one-shot based on the playback mode, then clears them.
 * A sound can start another named sound through its factory once it has played long enough.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    private SoundFactory _factory;
    public AudioClip sound;
    public bool isOneAtATime;
    public bool isContinuous;
    public bool isMusic;
    public bool startOnWake;
    public string chainSound;
    public float chainAfter;
    public float baseVolume = 0.5f;
    public float polyphonyIncrement = 0.05f;
    public int maxPolyphony = 5;

	public bool usePitchBending;
	public float minPitch = 0.95f;
	public float maxPitch = 1.05f;

    private float elapsedPlayTime;   // how long since playback started
    private int curPolyphony;
    private int newPolyphony;
    private bool startRequested;
    private bool stopRequested;
    private bool isPaused;
    AudioSource source;
    public bool wasPlaying;

    // Sets up the source properly before we start using it...
    public void SetAudioSource(AudioSource src)
    {
        // The source sits on the main camera at zero offset, so the sound plays at the listener's
        // position; volume is reset because Update sets the real volume when it plays.
        source = src;
        source.transform.parent = Camera.main.transform;
        source.transform.localPosition = Vector3.zero;
        source.clip = sound;
        source.volume = 1.0f;
        if (isContinuous)
            source.loop = true;
    }
    
    public SoundFactory factory {
        get { return _factory; }
        set { _factory = value; }
    }

    public int polyphony
    {
        get
        {
            return curPolyphony;
        }
        set
        {
            curPolyphony = value;
        }
    }

    public int nextPolyphony
    {
        get
        {
            return newPolyphony;
        }
        set
        {
            newPolyphony = value;
        }
    }

    public bool wasStartRequested
    {
        get
        {
            return startRequested;
        }
        set
        {
            startRequested = value;
        }
    }

    public bool wasStopRequested
    {
        get
        {
            return stopRequested;
        }
        set
        {
            stopRequested = value;
        }
    }

    public bool paused {
        get
        {
            return isPaused;
        }
        set
        {
            // We never pause these kinds of sounds...
            if (startOnWake) return;
            // Pausing uses Stop rather than Pause, so resuming restarts the clip from its start; a
            // source that was not playing is never marked paused and so is not restarted on
            // resume.
            if (value)
            {
                if (source.isPlaying)
                {
                    isPaused = true;
                    source.Stop();
                }
            }
            else if (isPaused)
            {
                source.Play();
                isPaused = false;
            }
        }
    }

    public void Stop()
    {
        if (source.isPlaying)
            source.Stop();
        wasPlaying = false;
        elapsedPlayTime = 0.0f;
    }

    public void Update()
    {
        // Requests counted since the last Update become this frame's polyphony, and the counter
        // starts again from zero.
        polyphony = nextPolyphony;  
        nextPolyphony = 0;
        // Bump up the volume for each instance, but cap it off rather sanely...
        float volume = baseVolume + ((polyphony <= maxPolyphony ? polyphony : maxPolyphony) * polyphonyIncrement);

        // A stop request (StopSound) ends the sound before this frame's starts are looked at.
        if (stopRequested)
        {
            Stop();
        }

        // Wake-started continuous sounds restart whenever their source has stopped, then return
        // before elapsed time, chaining and the clearing of the request flags.
        if (startOnWake && isContinuous)
        {
            if (!source.isPlaying)
            {
                source.volume = volume;
                source.Play();
                wasPlaying = true;
            }
            return;
        }
        else if (isOneAtATime)
        {                
            // Plays while requests keep arriving every frame and stops on the first frame with
            // none.
            if (isContinuous)
            {
                source.volume = volume;
                // Continuously playing, but stop when polyphony is turned off...
                if (source.isPlaying && polyphony <= 0)
                {
                    source.Stop();
                    wasPlaying = false;
                }
				else if (!source.isPlaying && polyphony > 0)
                {
					source.pitch = (usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f);
					source.Play();
                    wasPlaying = true;
                }
            }
            else if (polyphony > 0 && !source.isPlaying)
            {
                source.volume = volume;
				source.pitch = (usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f);
				source.Play();
                wasPlaying = true;
            }
        }
        else if (startRequested)
        {
            source.pitch = (usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f);
            source.PlayOneShot(sound, volume);
            wasPlaying = true;
        }

        // elapsedPlayTime is reset only by Stop, so it keeps adding up across plays until the
        // sound is stopped.
        if (source.isPlaying)
        {
            elapsedPlayTime += Time.deltaTime;
        }
        // Clearing wasPlaying limits the chain to one start per play; with chainAfter 2, it fires
        // on the first frame where at least 2 s of playing have added up.
        if (wasPlaying && elapsedPlayTime >= chainAfter && chainSound != "")
        {
            factory.StartSound(chainSound, Vector3.zero);
            wasPlaying = false;
        }
        startRequested = false;
        stopRequested = false;
    }



	
}
