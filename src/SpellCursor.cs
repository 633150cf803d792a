/*
 * Shows where a spell will land. The cursor snaps to the target under the mouse, switches between
 * good, bad, neutral and disabled indicator objects, and scales a radius sphere to the spell's
 * attack radius. SpellbookGUI hands it the GUI and the spell, and Activate then makes it the
 * current RTSCursor. Deactivate returns control to the default cursor and hides the object. Each
 * Update checks for cancel first, then entities, then a building on the floor's grid node, then
 * the node itself; a click either casts through the GUI or cancels the spell.
 */
using UnityEngine;

public class SpellCursor : RTSCursor {
  public GameObject goodCursor;
  public GameObject badCursor;
  public GameObject neutralCursor;
  public GameObject radiusSphere;

  /// <summary>
  /// Instance made from the radiusSphere prefab on the first UpdateSphere call.
  /// </summary>
  protected GameObject radiusSphereInstance;
  protected SpellCursorMode cursorMode;
  protected SpellbookGUI gui;
  protected Spell spell;
  protected bool isActive;

  public SpellCursor() {
  }

  public void SetGUI(SpellbookGUI g) {
    gui = g;
  }

  public void SetSpell(Spell s) {
    spell = s;
    UpdateSphere();
  }

  public override bool IsActive() {
    return isActive;
  }

  public override void OnStart() {
    UpdateSphere();
  }

  /// <summary>
  /// On the first call, instantiates the sphere, parents it at the cursor's origin and hides it
  /// until SetMode shows it. The scale is the diameter: an attack radius of 5 gives a uniform scale
  /// of 10. With no spell, the scale is zero.
  /// </summary>
  protected void UpdateSphere() {
    if(radiusSphereInstance == null) {
      radiusSphereInstance = (GameObject)Instantiate(
        radiusSphere, 
        radiusSphere.transform.position, 
        radiusSphere.transform.rotation
      );
      radiusSphereInstance.transform.parent = transform;
      radiusSphereInstance.transform.localPosition = Vector3.zero;
      DisableSphere();
    }
    if(spell != null) {
      float scale = spell.attributes.ValueAsFloat(Attr.AttackRadius) * 2;
      radiusSphereInstance.transform.localScale = new Vector3(scale, scale, scale);
    }
    else {
      radiusSphereInstance.transform.localScale = Vector3.zero;
    }
  }

  private void EnableSphere() {
    if(!radiusSphereInstance.active) {
      radiusSphereInstance.SetActiveRecursively(true);
    }
  }


  private void DisableSphere() {
    if(radiusSphereInstance.active) {
      radiusSphereInstance.SetActiveRecursively(false);
    }
  }

  /// <summary>
  /// Starts from Disabled with every indicator off, so the SetMode call inside
  /// CastSelectronAgainstFloor sees a change and applies it. SetCurrentCursor deactivates whichever
  /// cursor held control before.
  /// </summary>
  public override void Activate() {
    gameObject.SetActiveRecursively(true);
    cursorMode = SpellCursorMode.Disabled;
    SetOff(goodCursor);
    SetOff(badCursor);
    SetOff(neutralCursor);
    UpdateSphere();
    DisableSphere();
    CastSelectronAgainstFloor();
    RTSCursor.SetCurrentCursor(this);
    isActive = true;
  }

  public override void Deactivate() {
    // Unsetting first lets the default cursor activate before this object is switched off.
    RTSCursor.UnsetCurrentCursor(this);
    isActive = false;
    UpdateSphere();
    gameObject.SetActiveRecursively(false);
  }

  public virtual void SetMode(SpellCursorMode mode) {
    // Calls with the mode already in place do nothing, so Update can call this every frame.
    if(mode != cursorMode) {
      switch(mode) {
        case SpellCursorMode.Disabled:
          SetOff(goodCursor);
          SetOff(badCursor);
          SetOff(neutralCursor);
          DisableSphere();
          break;
        case SpellCursorMode.Neutral:
          SetOff(goodCursor);
          SetOff(badCursor);
          SetOn(neutralCursor);
          EnableSphere();
          break;
        case SpellCursorMode.Good:
          SetOn(goodCursor);
          SetOff(badCursor);
          SetOff(neutralCursor);
          EnableSphere();
          break;
        case SpellCursorMode.Bad:
          SetOff(goodCursor);
          SetOn(badCursor);
          SetOff(neutralCursor);
          EnableSphere();
          break;
      }
      cursorMode = mode;
    }
  }

  protected void SetOff(GameObject cursor) {
    if(cursor != null) {
      cursor.SetActiveRecursively(false);
    }
  }
  
  protected void SetOn(GameObject cursor) {
    // Skips objects that are already active, whereas SetOff always applies.
    if(cursor != null && !cursor.active) {
      cursor.SetActiveRecursively(true);
    }
  }

  /// <summary>
  /// Places the cursor on the floor under the mouse, flattened to y 0, in Neutral mode. With no
  /// floor hit it goes Disabled.
  /// </summary>
  protected void CastSelectronAgainstFloor() {
    RaycastHit floorHit;
    
    if (InputHelper.RaycastAgainstFloor(out floorHit)) {
      Vector3 newPos = floorHit.point;
      newPos.y = 0;
      transform.position = newPos;
      SetMode(SpellCursorMode.Neutral);
    }
    else {
      SetMode(SpellCursorMode.Disabled);
    }
  }

  public virtual void Update() {
    UpdateSphere();
    
    // Cancelling clears the GUI's spell, which deactivates this cursor, so nothing else runs this
    // frame.
    if (InputHelper.GetCancelDown(true)) {
      gui.SetSpell(null, null);
      return;
    }

    RaycastHit entityHit;
    
    if (InputHelper.RaycastAgainstEntities(out entityHit)) {
      RTSEntity entity = (RTSEntity)entityHit.transform.gameObject.GetComponent(typeof(RTSEntity));

      // Good mode needs both a valid target and enough mana for one cast. The cursor then snaps to
      // the target's position rather than to the hit point.
      if (spell.IsTargetValid(entity) && Player.instance.ManaLeft >= spell.attributes.Value(Attr.ManaCost)) {
        Vector3 newPos = entity.transform.position;
        newPos.y = 0;
        transform.position = newPos;
        SetMode(SpellCursorMode.Good);
        // A click counts only while the current GUI event is a mouse-down and the left button is
        // held.
        if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
          gui.CastAgainst(entity);
        }
      }
      else {
        Vector3 newPos = entityHit.point;
        newPos.y = 0;
        transform.position = newPos;
        SetMode(SpellCursorMode.Bad);
        // Clicking an invalid target cancels the spell instead of casting it.
        if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
          gui.SetSpell(null, null);
        }
      }
    }
    else {
      RaycastHit floorHit;
    
      if (InputHelper.RaycastAgainstFloor(out floorHit)) {
	// With no entity hit, the grid node under the floor point decides the target: a building on
	// that node is the candidate, and otherwise the node's RTSNode is.
	Node n = GridManager.grid.GetNodeForPos(floorHit.point,true);
	

	if (n != null) {
	  GameObject building = n.GetBuilding();
	  
	  if (building != null) {
	    RTSBuilding r = (RTSBuilding)building.GetComponent(typeof(RTSBuilding));
	    
	    if(spell.IsTargetValid(r) && Player.instance.ManaLeft >= spell.attributes.Value(Attr.ManaCost)) {
	      Vector3 newPos = r.transform.position;
	      newPos.y = 0;
	      transform.position = newPos;
	      SetMode(SpellCursorMode.Good);
	      if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
		gui.CastAgainst(r);
	      }
	    }
	    else {
	      Vector3 newPos = floorHit.point;
	      newPos.y = 0;
	      transform.position = newPos;
	      SetMode(SpellCursorMode.Bad);
	      if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
		gui.SetSpell(null, null);
	      }
	    }
	  }
	  else {
	    RTSNode r = GridManager.instance.GetRTSNodeForPos(floorHit.point);

	    if(spell.IsTargetValid(r) && Player.instance.ManaLeft >= spell.attributes.Value(Attr.ManaCost)) {
	      Vector3 newPos = r.transform.position;
	      newPos.y = 0;
	      transform.position = newPos;
	      SetMode(SpellCursorMode.Good);
	      if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
		gui.CastAgainst(r);
	      }
	    }
	    else {
	      Vector3 newPos = floorHit.point;
	      newPos.y = 0;
	      transform.position = newPos;
	      SetMode(SpellCursorMode.Bad);
	      if ((Event.current != null) && (Event.current.type == EventType.MouseDown) && Input.GetMouseButton(0)) {
		gui.SetSpell(null, null);
	      }
	    }
	  }
	}
	else {
	  // Off the grid, the cursor just follows the floor in Neutral mode.
	  CastSelectronAgainstFloor();
	}
      }
      else {
	CastSelectronAgainstFloor();
      }
    }
  }
}
