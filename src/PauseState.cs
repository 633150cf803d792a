using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  PauseState is a singleton class that defines the global game paused state.
///  The global game paused state is defined to be: 
///    Is the user paused - OR - Is the game meta paused.
///  This way the game can be meta-paused (i.e. GOTO ELSEWHERE, maintaining a global 
///  IsPaused condition), without possibly unintentionally changing the user paused kind of things
///
///  We don't use time.scale/time.timescale for pausing in Unity 2.6,
///  only for time warping, as we're keeping a delta time approach instead.
///  (A nice side effect is that all global time is fully supported, so you can time scale all you want
///  and sprites in towers still continue to fire etc as well as units locomote.)
/// </summary>
public class PauseState : MonoBehaviour {

	static float pauseTime = 0.0f;
	static float gameTimeAtPause = 0.0f;
	
	static bool isPaused = false;
	static bool isMetaPaused = false;
	static bool wasPaused = false;
	
	static List<PauseCallback> callbacks = new List<PauseCallback>();

    public void OnLevelWasLoaded(int level) {
        // don't survive the trip... singleton per scene.
   		Flush(); // clears any temporal state, like callbacks that should apply only to each scene.
        SetPaused(false); 
        SetMetaPaused(false);
		pauseTime = 0.0f;
	}
	
	public static bool IsPaused() {
		return isPaused || isMetaPaused;
	}
	public static bool IsUserPaused() {
		return isPaused;
	}
	public static bool IsMetaPaused() {
		return isMetaPaused;
	}
	public static void SetPaused(bool p) {
		wasPaused = IsPaused();
		isPaused = p;
		UpdatePauseTime();
		DoCallbacks();
	}
	public static void SetMetaPaused(bool p) {
		wasPaused = IsPaused();
		isMetaPaused = p;
		UpdatePauseTime();
		DoCallbacks();
	}
	
	private static void UpdatePauseTime() {
		if(!wasPaused && IsPaused()) {
			gameTimeAtPause = Time.time;
		}
		else if(wasPaused && !IsPaused()) {
			float gameTimeAtResume = Time.time;
			float gameTimeDurationCaused = gameTimeAtResume - gameTimeAtPause;
			pauseTime += gameTimeDurationCaused;
		}
	}
	
	protected static void DoCallbacks() {
		if(callbacks == null || callbacks.Count == 0) { return; }
		PauseCallback[] callbackArray = new PauseCallback[callbacks.Count];
		callbacks.CopyTo(callbackArray, 0);
		
		foreach(PauseCallback pc in callbackArray) {
			pc(isPaused, isMetaPaused);
		}
	}
	
	public static float PauseTime() { return pauseTime; }
	
	public static void AddPauseCallback(PauseCallback pc) {
		if(!callbacks.Contains(pc)) {
			callbacks.Add(pc);
			// calls back on all currently paused objects
			pc(isPaused, isMetaPaused);
		}
	}
	
	public static void RemovePauseCallback(PauseCallback pc) {
		if(pc != null && callbacks.Contains(pc)) {
			callbacks.Remove(pc);
		}
	}
	
	// cleans up unwanted/uncleaned-up callbacks. 
	// not sure if this is a bad idea.
	public static void Flush() {
		callbacks = new List<PauseCallback>();
	}
}
