/*
 * Base class for mouse cursors. Static bookkeeping keeps one cursor current and lets a default
 * cursor take over whenever the current one gives up control. Each instance registers a pause
 * callback on Start and removes it on OnDestroy. The callback disables the component while the
 * game is meta-paused and re-enables it afterwards.
 */
using UnityEngine;

public abstract class RTSCursor : MonoBehaviour {
  private static RTSCursor defaultCursor;
  private static RTSCursor currentCursor;
  private PauseCallback pc;
  private bool isStarted;
  private bool isDying;

  protected RTSCursor() {
  }

  /// <description>
  /// When this component is made active, then allows it to
  /// have control of the cursor.  When this component is made
  /// deactivate, then allows this component to surrender control
  /// of the mouse cursor to someone else.
  /// </description>
  public abstract bool IsActive();
  public abstract void Activate();
  public abstract void Deactivate();

  private string localName = "";
  /// <summary>
  /// Caches the delegate so that the same instance is added in Start and removed in OnDestroy,
  /// because removal matches by reference. If the callback fires on a destroyed cursor, it
  /// unregisters itself instead of touching the component.
  /// </summary>
  protected PauseCallback GetPauseCallback() {
    localName = name;
    if(pc == null) {
      pc = delegate(bool userPauseState, bool metaPauseState) {
        if(!this || !gameObject) {
          if(Application.isEditor) {
        Debug.Log("RTSCursor("+localName+").PauseCallback:  This REALLY should NOT have happened!");
          }
          PauseState.RemovePauseCallback(pc);
          return;
        }
        if(metaPauseState) {
          enabled = false;
        }
        else {
          enabled = true;
        }
      };
    }
    return pc;
  }

  public virtual void OnStart() {
  }

  public void Start() {
    if(!isStarted) {
      isStarted = true;
      PauseState.AddPauseCallback(GetPauseCallback());
      OnStart();
    }
  }
  
  public virtual void OnDestroy() {
    PauseState.RemovePauseCallback(GetPauseCallback());
  }

  public void SelfDestruct() {
    // isDying keeps repeated calls from broadcasting OnDestroy and destroying the object more than
    // once.
    if(!isDying) {
      isDying = true;
      BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
      Destroy(gameObject);
    }
  }

  public static void SetDefaultCursor(RTSCursor c) {
    defaultCursor = c;
    if(currentCursor == null) {
      currentCursor = defaultCursor;
      currentCursor.Activate();
    }
  }

  public static void SetCurrentCursor(RTSCursor c) {
    if(currentCursor != null && currentCursor != c) {
      currentCursor.Deactivate();
    }
    currentCursor = c;
  }

  public static void UnsetCurrentCursor(RTSCursor c) {
    // Only the current cursor can hand control back, and the default cursor is then reactivated.
    if(currentCursor == c) {
      currentCursor = defaultCursor;
      defaultCursor.Activate();
    }
  }

}
