/*
 * Turns named game events into start and stop requests on the shared SoundFactory. Awake indexes
 * the configured definitions by start event and by stop event name. OnGameEvent looks an event up
 * in those maps, throttles it by the definition's repeat delay, and names either the definition's
 * sound name or its clip's name to the factory.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoundEventDef
{
    public string eventName;
	public string stopEventName;
    public AudioClip sound;
    public string soundName;
    public bool oneAtATime;
    public bool continuous;
    public float volume = 1.0f;
    public float lastPlayedAt;
    public float repeatDelay = -1.0f;
}

public class SoundEventHandler : MonoBehaviour
{
	
	public SoundEventDef[] sounds;
	private Dictionary<string, SoundEventDef> soundMap;
	private Dictionary<string, SoundEventDef> stopMap;
	
	void Awake()
	{
		soundMap = new Dictionary<string, SoundEventDef>();
		stopMap = new Dictionary<string, SoundEventDef>();
		foreach (SoundEventDef sed in sounds)
		{
			// Definitions with neither a clip nor a name stay out of both maps; a repeated event
			// name keeps the last definition.
			if (sed.sound != null || sed.soundName != null)
			{
				soundMap[sed.eventName] = sed;
				
				// A non-continuous clip without a positive delay gets the clip length as its
				// delay, so this handler cannot retrigger it while it is still playing.
				if (sed.sound != null && sed.repeatDelay <= 0 && !sed.continuous) {
					sed.repeatDelay = sed.sound.length;
				}
				// As if last played a whole delay ago, so the first event plays at once.
				sed.lastPlayedAt = -sed.repeatDelay;
				
				if (sed.stopEventName != null)
				{
					// The stop map holds the same definition object, so starts and stops share one
					// lastPlayedAt.
					stopMap[sed.stopEventName] = sed;
				}
			}
		}
	}
	
	public void Remap(string key, string sound)
	{
		// Only the sound name is copied, and both keys must already be start events.
		if (soundMap.ContainsKey(key) && soundMap.ContainsKey(sound))
		{
			soundMap[key].soundName = soundMap[sound].soundName;
		}
	}
	
	public void OnGameEvent(GameEvent evt)
	{
		if (soundMap == null) return;
		

		// An event that names both a start and a stop definition is handled as a start.
		if (soundMap.ContainsKey(evt.eventType))
		{
			if (soundMap[evt.eventType].soundName != "")
			{
				// With repeatDelay at 0.8, a play can happen again once 0.8 s have passed.
				if (Time.time >= (soundMap[evt.eventType].lastPlayedAt + soundMap[evt.eventType].repeatDelay) ) {
					soundMap[evt.eventType].lastPlayedAt = Time.time;
					SoundFactory.instance.StartSound(soundMap[evt.eventType].soundName, transform.position);
				}
			}
			else
			{
				if (Time.time >= (soundMap[evt.eventType].lastPlayedAt + soundMap[evt.eventType].repeatDelay) )
				{
					// The time is stamped even when no clip is set and nothing plays.
					soundMap[evt.eventType].lastPlayedAt = Time.time;
					if (soundMap[evt.eventType].sound == null)
					{
						Debug.Log(this.name + " couldn't find sound for " + evt.eventType);
					}
					else
					{
						SoundFactory.instance.StartSound(soundMap[evt.eventType].sound.name, transform.position);
					}
				}
				
			}
		}
		else if (stopMap.ContainsKey(evt.eventType))
		{
			if (stopMap[evt.eventType].soundName != "")
			{
				// A named stop stamps the shared lastPlayedAt, so it also holds back the next
				// start of that definition by its repeat delay.
				if (Time.time >= (stopMap[evt.eventType].lastPlayedAt + stopMap[evt.eventType].repeatDelay) ) {
					stopMap[evt.eventType].lastPlayedAt = Time.time;
					SoundFactory.instance.StopSound(stopMap[evt.eventType].soundName, transform.position);
				}
			}
			else
			{
				// Stops by clip name are not throttled.
				SoundFactory.instance.StopSound(stopMap[evt.eventType].sound.name, transform.position);
			}
		}
	}
	

}
