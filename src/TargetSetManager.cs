/*
 * Tracks entities with a chosen tag inside this object's trigger collider and notifies registered
 * callbacks on each add and removal. The version counter rises on each change so readers can tell
 * the set changed without comparing lists. Reading it first purges destroyed entities, which can
 * fire remove callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MelvoTra/Target Set Manager")]
public class TargetSetManager : MonoBehaviour
{
	public string targetTag;
    protected int targetSetVersion;
	protected List<RTSEntity> targets = new List<RTSEntity>();
	
	private List<TargetingCallback> onAddCallbacks = new List<TargetingCallback>();
	private List<TargetingCallback> onRemoveCallbacks = new List<TargetingCallback>();
	
	public void AddOnAddCallback(TargetingCallback tc) {
		onAddCallbacks.Add(tc);
	}
	
	public void AddOnRemoveCallback(TargetingCallback tc) {
		onRemoveCallbacks.Add(tc);
	}
	
	protected void PerformAddCallback(RTSEntity t) {
		foreach (TargetingCallback tc in onAddCallbacks) {
			tc(t);
		}
	}
	
	protected void PerformRemoveCallback(RTSEntity t) {
		foreach (TargetingCallback tc in onRemoveCallbacks) {
			tc(t);
		}		
	}
	
	#region Managing Nearby Targets
	void OnTriggerEnter(Collider c)
	{
		DoAdd(c.gameObject);
	}
	
	void OnTriggerExit(Collider c)
	{
		// Exits are not filtered by tag: any entity leaving fires the remove callbacks and bumps
		// the version, tracked or not.
		RTSEntity enemy = (RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity));
		if (enemy != null)
		{
			PerformRemoveCallback(enemy);
			if (targets.Contains(enemy)) targets.Remove(enemy);
			targetSetVersion++;
		}
	}
	
	private void DoAdd(GameObject g) {
		if (g.tag == targetTag)
		{
			RTSEntity enemy = (RTSEntity)g.GetComponent(typeof(RTSEntity));
			// Duplicates are kept out; add callbacks run before the entity joins the list.
			if (enemy != null && !targets.Contains(enemy)) {
				PerformAddCallback(enemy);
				targets.Add(enemy);
				targetSetVersion++;
			}
		}
	}
	#endregion
	
	#region Utility Methods
 	public int TargetSetVersion {
		get {
			CleanTargets();
			return targetSetVersion;
		}
	}

	public List<RTSEntity> GetTargets()
	{
		// The caller gets the list itself, so changes it makes bypass the version and callbacks.
		return targets;
	}
	
	/// <summary>
	/// Removes all entries in the targeting set, releasing any remaining references to defunct objects.
	/// </summary>
	public void Clear()
	{
		// Clearing an empty set leaves the version unchanged.
		if (targets.Count > 0) targetSetVersion++;
		foreach (RTSEntity t in targets) {
			PerformRemoveCallback(t);
		}
		targets.Clear();                  // Cheap.  :)
	}

	/// <summary>
	/// Removes any entries in the targeting set that no longer point to live objects.
	/// </summary>
	private void CleanTargets()
	{
		bool wasChanged = false;
		for (int i = 0; i < targets.Count; i++)
		{      
			// Unity reports destroyed objects as null here, so this catches entities destroyed
			// while in range; their callbacks get that destroyed reference.
			if (targets[i] == null || targets[i].gameObject == null)
			{
				PerformRemoveCallback(targets[i]);
				// Stepping i back rechecks the element that shifted into the removed slot.
				targets.RemoveAt(i--);
				wasChanged = true;
			}
		}
		if (wasChanged) targetSetVersion++;
	}
	#endregion
}
