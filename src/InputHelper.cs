using System.Globalization;
using UnityEngine;

/// <summary>
/// Input and parsing helpers: the numbers of the data files, buttons and the cancel (escape) key,
/// and rays from the camera through the mouse against the floor or the entities.
/// </summary>
public static class InputHelper {
	/// <summary>
	/// Data numbers are written with '.' whatever the machine's culture; data lines are not
	/// trimmed, so surrounding whitespace (a trailing '\r') is dropped here.
	/// </summary>
	public static int ParseInt(string s) {
		return int.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}

	public static float ParseFloat(string s) {
		return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// True in the frame the button goes down, in the pass of its key event only: the callers ask
	/// from OnGUI, which runs several passes a frame (layout, the key's event, repaint), and a
	/// toggle such as pause must flip once per press.
	/// </summary>
	public static bool GetButtonDown(string name) {
		return Event.current.type == EventType.KeyDown && Input.GetButtonDown(name);
	}

	public static bool GetCancelDown() {
		return GetCancelDown(false);
	}

	/// <summary>
	/// True in the frame the escape key goes down. In-game cancels (the cursors, the building
	/// panel) pass true: their cancel counts only while the game is not meta-paused, i.e. while no
	/// menu, dialog or tutorial slide has the focus; those screens pass false and always see it.
	/// </summary>
	public static bool GetCancelDown(bool onlyInPlay) {
		if (onlyInPlay && PauseState.IsMetaPaused()) {
			return false;
		}
		return Input.GetKeyDown("escape");
	}

	/// <summary>
	/// The floor is the ground plane y = 0 as far as the grid covers it (GridManager scales its
	/// plane to the grid), so a point off the grid is no hit. Only point is filled in.
	/// </summary>
	public static bool RaycastAgainstFloor(out RaycastHit hit) {
		hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (ray.direction.y == 0) {
			return false;
		}
		float distance = -ray.origin.y / ray.direction.y;
		if (distance < 0) {
			return false;
		}
		Vector3 point = ray.origin + ray.direction * distance;
		point.y = 0;
		if (GridManager.grid.GetNodeForPos(point, true) == null) {
			return false;
		}
		hit.point = point;
		return true;
	}

	/// <summary>
	/// The nearest collider under the mouse whose object carries an RTSEntity; other colliders
	/// (triggers of tower ranges, props) are looked through.
	/// </summary>
	public static bool RaycastAgainstEntities(out RaycastHit hit) {
		hit = new RaycastHit();
		bool found = false;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		foreach (RaycastHit h in Physics.RaycastAll(ray)) {
			if (h.transform.gameObject.GetComponent(typeof(RTSEntity)) != null
			    && (!found || h.distance < hit.distance)) {
				hit = h;
				found = true;
			}
		}
		return found;
	}
}
