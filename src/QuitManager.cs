/*
 * Cancels the quit for copies that VersionCheck reports as not properly licensed, and loads the
 * "Post Roll" scene instead; licensed copies quit normally.
 */
using UnityEngine;

public class QuitManager : MonoBehaviour {

	static QuitManager s_Instance;
    public static QuitManager Instance {
        get {
            if(s_Instance == null) {
                s_Instance = (QuitManager)FindObjectOfType(typeof(QuitManager));
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        // if they aren't licensed.... 
        if(!VersionCheck.instance.IsProperlyLicensed()) {
	        Application.CancelQuit();
	
	        // go to the post-roll
	        Application.LoadLevel("Post Roll");
        }
    }
}
