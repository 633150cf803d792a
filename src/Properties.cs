/*
 * Loads key=value text into a string dictionary and offers typed Get overloads that parse the
 * stored text, returning the given default when the key is absent. Awake loads the base asset,
 * then the configured supplemental set, then the "bd" preference string, then secondary, and each
 * one overwrites earlier keys. The instance getter finds the object in the scene and runs Awake
 * itself on first use, so the values are loaded before the first lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Properties : MonoBehaviour
{
    protected Dictionary<string, string> properties = new Dictionary<string, string>();

	public T Get<T>(string name, T def)
	{
		// Enum parsing ignores case, so "physical" maps to a member named Physical.
		return properties.ContainsKey(name) ? (T) Enum.Parse(typeof(T), properties[name], true) : def;
	}
	
	static private Properties		s_Instance;
	public	TextAsset						baseProperties;
	public	TextAsset						secondary;
	
	public static Properties instance {
		get {
			if(s_Instance == null) {
				s_Instance		= FindObjectOfType(typeof(Properties)) as Properties;
				
				if(s_Instance == null) {
					Debug.Log("Could not locate a Properties object.");
				} else {
					s_Instance.Awake();
				}
			}
			
			return s_Instance;
		}
	}
	
	private void OnApplicationQuit()
	{
		s_Instance	= null;
	}
	
	void Awake()
	{	
		if(baseProperties != null) {
			ProcessData(baseProperties.text.Split('\n'));

			GameConfig gameConfig	= GameConfig.instance;
			
			if(gameConfig != null) {
				if(gameConfig.supplementalPropertiesSet.ContainsKey(gameConfig.chosenProperties)) {
					ProcessData(gameConfig.supplementalPropertiesSet[gameConfig.chosenProperties].text.Split('\n'));
				}
				
				// load player preferences, which per build should (this is reasonably crappy) roughly represent the user's configuration
				// e.g. if he's chosen unfriendlies or    whatever
				ProcessData(gameConfig.GetPrefAsString("bd", "").Split('\n'));
				
			}
						
			if(secondary != null) {
				ProcessData(secondary.text.Split('\n'));
			}
						
			s_Instance	= this;
		}

	}
	
	protected void ProcessData(string[] strings) {
		foreach(string s in strings) {
			// Splitting on every '=' means a line whose value contains '=' gives more than two
			// parts and is skipped.
			string[]	pair		= s.Split('=');
			
			if(pair.Length != 2) {
				continue;
			}

			properties[pair[0]] = pair[1];
		}
	}

	// these are the various overrides we support
	
	// if name wasn't found, return the name because this is often a map id, so it still results in something debuggable :)
	public string Get(string name) {
		// Passing the name as the default makes a missing key return the key itself.
		return Get(name, name);
	}

	public string Get(string name, string def) {
		return properties.ContainsKey(name) ? properties[name] : def;
	}

	public int Get(string name, int def) {
		return properties.ContainsKey(name) ? InputHelper.ParseInt(properties[name]) : def;
	}
	
	public float Get(string name, float def) {
		return properties.ContainsKey(name) ? InputHelper.ParseFloat(properties[name]) : def;
	}

    public bool Get(string name, bool def) {
		// bool.Parse accepts "true" or "false" in any letter case.
		return properties.ContainsKey(name) ? bool.Parse(properties[name]) : def;
	}

	public Color Get(string name, Color def) {
		if(properties.ContainsKey(name)) {
			// Expects four comma-separated components in r,g,b,a order; for example, "1,0.5,0,1"
			// gives opaque orange.
			string[] s = properties[name].Split(',');
			float[] f = new float[4];
			int i = 0;
			
			foreach(string t in s) {
				f[i++] = InputHelper.ParseFloat(t);
			}
		
			return new Color(f[0], f[1], f[2], f[3]);
		} else {
			return def;
		}
	}
}
