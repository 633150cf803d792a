using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The entities currently selected. Each is told when it becomes selected (OnSelected) and when
/// it stops being selected (OnUnselected). A scene without one (the menus, where GameConfig still
/// clears the selection on every level load) gets a plain one on first use.
/// </summary>
public class SelectionManager : MonoBehaviour {
	private static SelectionManager s_Instance;

	public static SelectionManager instance {
		get {
			if (s_Instance == null) {
				s_Instance = (SelectionManager) FindObjectOfType(typeof(SelectionManager));
				if (s_Instance == null) {
					GameObject g = new GameObject("SelectionManager");
					s_Instance = (SelectionManager) g.AddComponent(typeof(SelectionManager));
				}
			}
			return(s_Instance);
		}
	}

	protected List<RTSEntity> selection = new List<RTSEntity>();

	/// <summary>
	/// The manager's own list, not a copy.
	/// </summary>
	public List<RTSEntity> GetSelection() {
		return(selection);
	}

	public void AddToSelection(RTSEntity e) {
		if (!selection.Contains(e)) {
			selection.Add(e);
			e.OnSelected();
		}
	}

	/// <summary>
	/// Does nothing for an entity that isn't selected, so a sold building may be removed twice.
	/// </summary>
	public void RemoveFromSelection(RTSEntity e) {
		if (selection.Contains(e)) {
			selection.Remove(e);
			e.OnUnselected();
		}
	}

	/// <summary>
	/// An upgraded building takes the old one's place in the selection, if it was selected.
	/// </summary>
	public void ReplaceSelection(RTSEntity oldEntity, RTSEntity newEntity) {
		int i = selection.IndexOf(oldEntity);
		if (i >= 0) {
			selection[i] = newEntity;
			oldEntity.OnUnselected();
			newEntity.OnSelected();
		}
	}

	public void ClearSelection() {
		// The list is emptied first, so an entity's OnUnselected already sees it unselected.
		RTSEntity[] old = selection.ToArray();
		selection.Clear();
		foreach (RTSEntity e in old) {
			e.OnUnselected();
		}
	}
}
