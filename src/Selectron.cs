/*
 * Base class for selection tools. Start runs the OnStart hook once, guarded by isStarted, and
 * subclasses supply the activation methods and the active check.
 */
using UnityEngine;

public abstract class Selectron : AttributedBehaviour {
  private bool isStarted;

  protected Selectron() {
  }

  public abstract bool IsActive();
  public abstract void ActivateSelectron();
  public abstract void DeactivateSelectron();

  public virtual void OnStart() {
  }

  public void Start() {
    if(!isStarted) {
      isStarted = true;
      OnStart();
    }
  }
  
  public virtual void OnDestroy() {
  }

}
