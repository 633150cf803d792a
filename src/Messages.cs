/*
 * Loads key=value text assets into one string dictionary and answers lookups by name, trying
 * dotted prefixes from a search path before the bare name. Awake loads the base, vendor,
 * configured supplemental and secondary assets in that order, so a key in a later asset overwrites
 * an earlier one. On first use the static instance finds the scene object and runs its Awake
 * directly, so lookups work even before Unity has woken it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Messages : MonoBehaviour
{
	static private Messages		s_Instance;
	public static Messages instance {
		get {
			if(s_Instance == null) {
				s_Instance	= FindObjectOfType(typeof(Messages)) as Messages;
				
				if(s_Instance == null) {
					Debug.LogError("Messages<static>: Could not locate a Messages object!  This is probably bad.");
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
		
	public	TextAsset						baseMessages;
	public	TextAsset						vendorMessages;
	public	TextAsset						secondary;

	protected Dictionary<string, string>			properties			= new Dictionary<string, string>();
	
	public void Awake()
	{	
		if(baseMessages != null) {
			ProcessData(baseMessages.text.Split('\n'));
			ProcessData(vendorMessages.text.Split('\n'));
			
			GameConfig gameConfig = GameConfig.instance;
			
			if(gameConfig != null) {
				if(gameConfig.supplementalMessagesSet.ContainsKey(gameConfig.chosenMessages)) {
					ProcessData(gameConfig.supplementalMessagesSet[gameConfig.chosenMessages].text.Split('\n'));
				}
			}
			
			if(secondary != null) {
				ProcessData(secondary.text.Split('\n'));
			}
			
			s_Instance = this;
		}
	}
	
	protected void ProcessData(string[] strings) {
		foreach(string s in strings) {
			// Splitting into at most two parts keeps any further '=' inside the value, and lines
			// without '=' are skipped.
			string[]	pair		= s.Split(new char[1]{'='}, 2);
			
			if(pair.Length != 2) {
				continue;
			}
			
			properties[pair[0]]		= pair[1];
		}
	}
	
	public string Get(string name, string[] searchPath) {
		string ret		= "";
		
		foreach(string path in searchPath) {
			// With searchPath {"tower", "unit"} and name "Cost", "tower.Cost" is tried, then
			// "unit.Cost", and after the loop the bare "Cost".
			if(properties.ContainsKey(path + "." + name)) {
				ret		= properties[path + "." + name];
				break;
			}
		}
		
		// A value that is found but empty counts as not found and falls through to the bare name.
		if(ret == "") {
			if(properties.ContainsKey(name)) {
				ret		= properties[name];
			} else {
				if(Application.isEditor) {
					Debug.LogError("Didn't find message named '" + name + "'!  Search path: " + Util.Join(searchPath, ", ") + " -- we have " + properties.Keys.Count + " keys...");
					
					foreach(string key in properties.Keys) {
						Debug.Log("Key: " + key);
					}
				}
				// A missing name yields the name in square brackets instead of failing.
				ret		= "[" + name + "]";
			}
		}
		
		return ret;
	}
}
