/*
 * Holds global game settings and asset lists as a scene singleton, stores preferences, and tracks
 * frame rate. The asset arrays set in the inspector are turned into name-keyed dictionaries the
 * first time each one is read. Preferences live in an EncodedDictionary that is loaded from
 * PlayerPrefs on first use. Every SetPref stores the value, runs any callbacks registered for that
 * name, and then writes the whole dictionary back in chunks. Callbacks are cleared on each level
 * load, so listeners must register again after that.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Entries are looked up through GameConfig.namedIconSet by their name field.
/// </summary>
[System.Serializable]
public class NamedIconSet {
    public string name;
    public Texture2D normalIcon;
    public Texture2D activeIcon;
    public Texture2D disabledIcon;
}

/// <summary>
/// Contains all the global configuration data for this game
/// </summary>
public class GameConfig : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake, or found lazily by the instance getter, and cleared on quit.
    /// </summary>
    static GameConfig s_Instance;
    // we might need to manually destroy this with OnLevelWasLoaded() in cases where levels aren't actually loaded
	bool isDirty=false; // this can be used to determine if we should actually write our prefs.  This
						// cuts down the number of hits with hardware on update times.
	
    public string gameName;
    public string gameCode;
	
    public string chosenRounds;
    public string chosenGrid;
	public string chosenProperties;
	public string chosenMessages;
	  
    public TextAsset[] grids;
    public TextAsset[] rounds;
    public TextAsset[] supplementalProperties;
	public TextAsset[] supplementalMessages;
    public NamedIconSet[] namedIconSets;
    
    /// <summary>
    /// Lazy caches, each built once from its array. If two entries share a name, the later one
    /// wins. Changes to the arrays after the first read are not picked up.
    /// </summary>
    Dictionary<string,NamedIconSet> namedIconSetData;
    Dictionary<string,TextAsset> gridSetData,roundsSetData,supplementalPropertiesSetData,supplementalMessagesSetData;
    EncodedDictionary prefs;
    
    public static GameConfig instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(GameConfig)) as GameConfig;
                // Runs Awake right away, so the DontDestroyOnLoad handling applies even when the
                // getter finds the object before Unity has called Awake.
                if (s_Instance != null) s_Instance.Awake(); // make sure its attributes are set on second attempt
            }
            return s_Instance;
        }
    }

    public Dictionary<string, NamedIconSet> namedIconSet {
        get {
            if (namedIconSetData == null) {
                namedIconSetData = new Dictionary<string, NamedIconSet>();
                foreach (NamedIconSet namedIcon in namedIconSets) {
                    namedIconSetData[namedIcon.name] = namedIcon;
                }
            }

            return namedIconSetData;
        }
    }

    public Dictionary<string,TextAsset> gridSet {
        get {
            if (gridSetData == null) {
                gridSetData = new Dictionary<string,TextAsset>();
                foreach (TextAsset textAsset in grids) {
                    gridSetData[textAsset.name] = textAsset;
                }
            }

            return gridSetData;
        }
    }

    public Dictionary<string,TextAsset> roundsSet {
        get {
            if (roundsSetData == null) {
                roundsSetData = new Dictionary<string,TextAsset>();
                foreach (TextAsset textAsset in rounds) {
                    roundsSetData[textAsset.name] = textAsset;
                }
            }

            return roundsSetData;
        }
    }

    public Dictionary<string,TextAsset> supplementalPropertiesSet {
        get {
            if (supplementalPropertiesSetData == null) {
                supplementalPropertiesSetData = new Dictionary<string,TextAsset>();
                foreach (TextAsset textAsset in supplementalProperties) {
                    supplementalPropertiesSetData[textAsset.name] = textAsset;
                }
            }
			
            return supplementalPropertiesSetData;
        }
    }
    
	public Dictionary<string,TextAsset> supplementalMessagesSet {
        get {
            if (supplementalMessagesSetData == null) {
                supplementalMessagesSetData = new Dictionary<string,TextAsset>();
                foreach (TextAsset textAsset in supplementalMessages) {
                    supplementalMessagesSetData[textAsset.name] = textAsset;
                }
            }
			
            return supplementalMessagesSetData;
        }
    }
    
    // we expect string chunked to only work with PlayerPrefs.  This might eventually
    // be simplified, or the control flow be handled elsewhere.
	static int chunkSize=2048;
    static string keySuffix="_melvotra";
    
    /// <summary>
    /// For a 5000-char value: key1 gets 0 to 2048, key2 gets 2048 to 4096, and key3 gets the last
    /// 904 chars. Key4 is set to "" as a terminator, and the plain key is blanked so readers go to
    /// the chunks. An empty value writes key1 as "" and key2 as "".
    /// </summary>
    static void SetStringChunked(string name,string value) {
        int i=0;
        for (;(i+1)*chunkSize<value.Length;i++) {
            PlayerPrefs.SetString(name+keySuffix+(i+1),value.Substring(i*chunkSize,chunkSize));
        }
        PlayerPrefs.SetString(name+keySuffix+(i+1),value.Substring(i*chunkSize,value.Length-i*chunkSize));
        PlayerPrefs.SetString(name+keySuffix+(i+2),"");
        PlayerPrefs.SetString(name,"");
    }
    
    /// <summary>
    /// A non-empty plain key wins, which covers values stored without chunking. Otherwise chunks
    /// are joined until a key is missing (it reads back as the canary) or a chunk is empty. If
    /// nothing was read, the default is stored under the plain key and returned.
    /// </summary>
    static string GetStringChunked(string name,string defaultValue) {
        string result="";
        string next = PlayerPrefs.GetString(name,"");
        if (next!="") return next;
        int i=1;
        next = PlayerPrefs.GetString(name+keySuffix+i,keySuffix+"_canary");
        while (next!=keySuffix+"_canary" && next!="") {
            result+=next;
            i++;
            next = PlayerPrefs.GetString(name+keySuffix+i,keySuffix+"_canary");
        }
        if ((i==1) && (result=="")) {
            PlayerPrefs.SetString(name,defaultValue);
            return defaultValue;
        }
        return result;
    }
    
    /// <summary>
    /// Loads only once. Every pref getter and setter calls this first.
    /// </summary>
    void InitDictionary() {
        if (prefs == null) {
            string data = GetStringChunked("data","");
            prefs = new EncodedDictionary(data,DistributionPolicy.randomData);
        }
    }

    /// <summary>
    /// Booleans are stored as "1" or "0". Any other stored text reads as false.
    /// </summary>
    public bool GetPref(string name,bool def) {
        InitDictionary();
        if (!prefs.ContainsKey(name)) return def;
        return prefs[name]=="1";
    }

    /// <summary>
    /// Falls back to def if the stored text cannot be parsed.
    /// </summary>
    public int GetPref(string name,int def) {
        InitDictionary();
        try {
            if (!prefs.ContainsKey(name)) return def;
            return InputHelper.ParseInt(prefs[name]);
        } catch {
            return def;
        }
    }

    public string GetPrefAsString(string name, string def) {
        InitDictionary();
        return !prefs.ContainsKey(name) ? def : prefs[name];
    }

    /// <summary>
    /// Callbacks see the new value before it is written to PlayerPrefs.
    /// </summary>
    public void SetPref(string name,bool v) {
        InitDictionary();
        prefs[name] = v ? "1" : "0";
        if (callbacks.ContainsKey(name)) {
            foreach (PreferencesCallback pc in callbacks[name]) {
                pc(v);
            }
        }
        isDirty = true;
        // Encodes and writes the entire dictionary on every set, not just the changed key.
        WritePrefs();
    }

    public void SetPref(string name,int v) {
        InitDictionary();
        prefs[name] = v.ToString();
        if (callbacks.ContainsKey(name)) {
            foreach (PreferencesCallback pc in callbacks[name]) {
                pc(v);
            }
        }
        isDirty = true;
        WritePrefs();
    }

    public void SetPref(string name,string v) {
        InitDictionary();
        prefs[name] = v;
        if (callbacks.ContainsKey(name)) {
            foreach (PreferencesCallback pc in callbacks[name]) {
                pc(v);
            }
        }
        isDirty = true;
        WritePrefs();
    }

    /// <summary>
    /// Keyed by pref name. One name can have several callbacks, and they run in the order they were
    /// added.
    /// </summary>
    Dictionary<string,List<PreferencesCallback>> callbacks = new Dictionary<string, List<PreferencesCallback>>();

    public void AddPrefCallback(string name,PreferencesCallback pc) {
        if (!callbacks.ContainsKey(name)) {
            callbacks[name] = new List<PreferencesCallback>();
        }
        callbacks[name].Add(pc);
    }

    void OnApplicationQuit() {
        s_Instance = null; // reset for next time
    }

    /// <summary>
    /// Registrations made before the load are dropped here.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        MachineCapabilities.Init();
        // we may want to preserve this between levels, but for now won't
        callbacks = new Dictionary<string, List<PreferencesCallback>>();

        SelectionManager.instance.ClearSelection();
    }

    float frameRate = 0.0f;
    float deltaSum = 0.0f;
    int deltaCount = 0;

    /// <summary>
    /// Averages over windows of at least 0.5s. For example, 30 frames in 0.5s gives 60, which
    /// GetFrameRate returns until the next window closes.
    /// </summary>
    void Update() {
        deltaSum += Time.deltaTime;
        deltaCount++;
        if (deltaSum >= 0.5f) {
            frameRate = deltaCount / deltaSum;
            deltaSum = 0.0f;
            deltaCount = 0;
        }
    }

    /// <summary>
    /// The whole encoded dictionary goes through SetStringChunked under the name "data", which is
    /// the same name InitDictionary reads.
    /// </summary>
    protected void WritePrefs() {
		if (isDirty == true)
		{
        	SetStringChunked("data",prefs.Encode());
			isDirty = false;
		}
    }

    public float GetFrameRate() {
        return frameRate;
    }
    
	/// <summary>
	/// When true, the object is neither kept across loads nor destroyed as a duplicate.
	/// </summary>
	public bool dontPreserve; // added explicitly to the head class to deal with the Menu issue.
	
    /// <summary>
    /// The first instance to wake claims the slot. With dontPreserve false, that instance survives
    /// level loads and any later copy destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (s_Instance == null) {
            s_Instance = this;
        }
		if (dontPreserve == false)
		{
	        DontDestroyOnLoad(s_Instance);
	
	        if (this != s_Instance) {
	            if (s_Instance != null) Destroy(gameObject);
	        }
    	}
    }
}
