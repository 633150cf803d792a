using UnityEngine;

/// <summary>
///  A GUIBehavior is a MonoBehavior that participates in the GUIComponentManager's 
///  layout, execution, and visibility logic, via registration and sorting mechanisms.
/// </summary>
public abstract class GUIBehavior : AttributedBehaviour, System.IComparable {

	public LayoutDescriptor layoutInfo;
	
	// color to multiply against window color, giving per-instance visual control
	public Color multiplyColor = Color.white;
	
	public bool consumeClicks = true; // it's used elsewhere... need to turn it off for scrolls and things like that.

	// should this be protected? or is calling register/unregister from "foreign" code ok, too?
	// gut says yes.
	protected GUIComponentManager mgr;
	
	protected void InitManager(bool register) {
		if(mgr == null) {
			mgr = (GUIComponentManager)(gameObject.GetComponent(typeof(GUIComponentManager)));
		}
		if(register) {
			if(mgr == null) {
				Debug.LogError("Object missing a GUIComponentManager");
				return;
			}
			mgr.RegisterGUI(this);
		}
	}
	
	public int CompareTo(object otherObj) {
		GUIBehavior theOtherGuy = (GUIBehavior)otherObj;
		int retVal = 0;
		
		if(layoutInfo.horizontalAlignment == theOtherGuy.layoutInfo.horizontalAlignment) {
			
			if(layoutInfo.verticalAlignment == theOtherGuy.layoutInfo.verticalAlignment) {
				retVal = 0;
			}
			else if(layoutInfo.verticalAlignment > theOtherGuy.layoutInfo.verticalAlignment) {
				retVal = 1;
			}
			else {
				retVal = -1;
			}
		}
		else if(layoutInfo.horizontalAlignment > theOtherGuy.layoutInfo.horizontalAlignment) {
			retVal = 1;
		}
		else {
			retVal = -1;
		}
		
		return retVal;
	}

	public virtual void Start() {
		InitManager(true);
	}
	
	public virtual void OnEnable() {
		InitManager(true);
	}
	public virtual void OnDisable() {
		InitManager(false);
		if(mgr != null) {
			mgr.UnregisterGUI(this);
		}
	}

	public abstract void OnSubGUI();
	
}
