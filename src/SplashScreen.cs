/*
 * Shows one splash image centred on screen, then activates nextObject and deactivates its own
 * object. Update runs a four-state machine on elapsedTime: 0 fade in, 1 hold, 2 fade out, 3 done.
 * OnGUI draws the image with the alpha that machine sets. An instance with disableBackgroundImage
 * sets a static flag, and every SplashScreen woken after that skips straight to its next object in
 * Awake.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

    public float fadeInTime = 0.5f;
    public float holdTime = 2.0f;
    public float fadeOutTime = 0.5f;

    public GUITexture bgImage;
    public bool disableBackgroundImage = false;
    public Texture2D splashImage;

    public GameObject nextObject;

    private int state;
    private float elapsedTime;
    private float alpha;

    /// <summary>
    /// Because it is static, the flag outlives this instance and affects every later SplashScreen
    /// in the run.
    /// </summary>
    private static bool skipSplashScreens;

    public void Awake() {
        if(splashImage != null && !skipSplashScreens) {
            if(bgImage != null) {
                bgImage.enabled = true;
            }
            elapsedTime = 0.0f;
            state = 0;
        }
        else {
            // Deactivating this object in GoToNext also stops its Update and OnGUI from running.
            GoToNext();
        }
    }

    public void Update() {
        elapsedTime += Time.deltaTime;
        switch(state) {
            case 0: // fading in
                // For example, with fadeInTime 0.5, alpha is 0.5 after 0.25 s and is clamped to 1
                // at the end. Each phase resets elapsedTime so it times itself from zero.
                alpha = elapsedTime / fadeInTime;
                if(elapsedTime >= fadeInTime) {
                    alpha = 1.0f;
                    state++;
                    elapsedTime = 0.0f;
                }
                break;
            case 1: // holding this game's splash screen
                if(elapsedTime >= holdTime) {
                    state++;
                    elapsedTime = 0.0f;
                }
                break;
            case 2: // fading out 
                alpha = 1.0f - elapsedTime / fadeOutTime;
                if(elapsedTime >= fadeOutTime) {
                    alpha = 0.0f;
                    state++;
                    elapsedTime = 0.0f;
                }
                break;

            case 3: // done, go to the next object
                GoToNext();
                break;

        }
    }

    public void GoToNext() {
        if(disableBackgroundImage) {
            // Once this is set, any later SplashScreen skips its own fade in Awake.
            skipSplashScreens = true;
            if(bgImage != null) {
                bgImage.enabled = false;
            }
        }
        if(nextObject != null) {
            nextObject.SetActiveRecursively(true);
        }
        gameObject.SetActiveRecursively(false);
    }

    public void OnGUI() {
        // restore background image
        if(disableBackgroundImage && bgImage != null && state == 2) {
            bgImage.color = new Color(1, 1, 1, alpha);
        }

        // do blank out splashscreen.
        Rect screen = new Rect(0, 0, Screen.width, Screen.height);
        GUI.BeginGroup(screen);

        // now modify the color by our current fade status
        Color oldColor = GUI.color;
        Color newColor = new Color(1, 1, 1, alpha);

        // Multiplying by the current GUI colour keeps any existing tint while the fade is applied;
        // the pop below restores the colour.
        Util.GUIPushColor(oldColor * newColor);

        // Example: a 1024x768 screen and a 400x300 image place the image at (312, 234).
        Rect imageRect = new Rect(
                Screen.width / 2 - splashImage.width / 2,
                Screen.height / 2 - splashImage.height / 2,
                splashImage.width,
                splashImage.height);

        GUI.Label(imageRect, Util.GUIContent(splashImage));

        Util.GUIPopColor();

        GUI.EndGroup();
    }
}
