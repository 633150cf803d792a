/*
 * Drives a spell cursor that follows the floor under the mouse and casts against a whole set of
 * targets at once. The set comes from a TargetSetManager found among the cursor's children. Each
 * frame, the members that pass the spell's target check are copied into a reused list, and a click
 * hands that list to the spellbook GUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultitargetSpellCursor : SpellCursor {
  private TargetSetManager targetSetManager;
	private List<RTSEntity> validTargets = new List<RTSEntity>(64);

  public MultitargetSpellCursor() {
  }

  /// <summary>
  /// Finds the TargetSetManager child on first read and caches it for later reads.
  /// </summary>
  public List<RTSEntity> targets {
    get {
      if (targetSetManager == null) {
        targetSetManager = (TargetSetManager)GetComponentInChildren(typeof(TargetSetManager));
      }

      return targetSetManager.GetTargets();
    }
  }

  public override void Activate() {
    base.Activate();
    targets.Clear();
  }

  public override void Update() {
    UpdateSphere();
    
    if (InputHelper.GetCancelDown(true)) {
      gui.SetSpell(null, null);
      return;
    }

    RaycastHit floorHit;
    
    if (InputHelper.RaycastAgainstFloor(out floorHit)) {
      Vector3 newPos = floorHit.point;
      newPos.y = 0;
      transform.position = newPos;

      if (targets.Count > 0) {
				validTargets.Clear();
				foreach (RTSEntity e in targets) {
					if (spell.IsTargetValid(e)) {
						validTargets.Add(e);
					}
				}
				// Mana is compared with the cost of one cast. A click that another GUI element has
				// already used (EventType.used) does not cast.
				if (validTargets.Count > 0 && Player.instance.ManaLeft >= spell.attributes.Value(Attr.ManaCost)) {
          SetMode(SpellCursorMode.Good);
          if (Input.GetMouseButtonDown(0) && (Event.current == null || Event.current.type != EventType.used)) {
            gui.CastAgainstMany(validTargets);
          }
        }
        else {
          SetMode(SpellCursorMode.Bad);
        }
      }
      else {
        SetMode(SpellCursorMode.Neutral);
      }
    }
    else {
      SetMode(SpellCursorMode.Disabled);
    }
  }
}
