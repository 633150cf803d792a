using UnityEngine;

public class FPSClamp : MonoBehaviour {
    public int fpsTarget = 30;              // If this is not set, then you might as well not include this script...
    public int numSleeps;
    public int sleepTime;

    private float oldTime;                  // Simple var to store the time of the current frame
    private float theDeltaTime;             // The delta time we are aiming for when we call.

    void OnEnable() {
        theDeltaTime = 1f / (float)fpsTarget;           // Set our target delta time based on the target FPS
        oldTime = Time.realtimeSinceStartup;   // Store the time before we begin waiting.
    }
    void LateUpdate() {
        float deltaTime = Time.realtimeSinceStartup - oldTime;  // The time we actually spent doing our work
        if(deltaTime < theDeltaTime) {                          // Did we do all that work in a faster time than is desired?
            numSleeps++;
            int ms = (int)((1000f * (theDeltaTime - deltaTime)));     // We want the amount of time we didn't use.
            sleepTime += ms;
            if(ms < 100) { // just in case there's a problem elsewhere... but this seemed to fix the big Wave 51 slowdown.
                System.Threading.Thread.Sleep(ms);                        // Sleep for that amount of time.
            }
        }
        oldTime = Time.realtimeSinceStartup;                    // Store the time after our sleep/wait loop
    }
}
