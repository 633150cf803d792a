/*
 * Runs the spell bar: one icon button per SpellMenuItem, a mana readout, and the arming of each
 * spell's casting cursor. Selecting a spell cancels any building placement. A spell with no target
 * mask is cast at once; otherwise its cursor is activated and later calls back CastAgainst or
 * CastAgainstMany. After a cast against a target, the next GUI pass clears the selection and
 * re-arms the same spell and cursor, so the player can keep casting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpellMenuItem {
  public Spell spell;
  public SpellCursor cursor;
  public string namedIconSet; // id for icons from iconset
  public bool isAvailable;    // true if spell can be cast
  public string displayTooltip;
  public string shortcutAxis;
  private NamedIconSet iconsData;
  
  public NamedIconSet icons {
    get {
      return iconsData;
    }
    set {
      iconsData = value;
    }
  }
 
  public SpellMenuItem() {
  }
}

public class SpellbookGUI : GUIBehavior {
  public BuildingGUI buildingGui;
  public SpellMenuItem[] spellMenuItems;

  private bool clearSelectionOnNext;
  private GameConfig gc;
  private Spell spell;
  private SpellCursor castingCursor;

  public SpellbookGUI() {
  }

  public override void Start() {
    base.Start();

    gc = GameConfig.instance;

    // Each item's cursor field starts as a prefab and is replaced by a deactivated instance linked
    // back to this GUI, so SetSpell later works with the instance.
    foreach(SpellMenuItem spellMenuItem in spellMenuItems) {
      spellMenuItem.spell.OnLevelWasLoaded();
      
      spellMenuItem.spell.Start();

      BalanceEngine.PlayerCanAccess(spellMenuItem.spell.componentId); // because the component id is set without coming through the balance engine.  i know--new spells are going to be created by designers, and this is BAD

      if(spellMenuItem.cursor != null) {
        spellMenuItem.cursor = (SpellCursor)Instantiate(
          spellMenuItem.cursor,
          spellMenuItem.cursor.transform.position,
          spellMenuItem.cursor.transform.rotation
        );
        spellMenuItem.cursor.Deactivate();
        spellMenuItem.cursor.SetGUI(this);
      }

      spellMenuItem.icons = gc.namedIconSet[spellMenuItem.namedIconSet];
    }
  }

  public override void OnSubGUI() {
    // Set by CastAgainst after a cast against a target. Calling SetSpell again deactivates and
    // then reactivates the same cursor, which re-arms it.
    if(clearSelectionOnNext) {
      clearSelectionOnNext = false;
      SelectionManager.instance.ClearSelection();
      // we ARE in the GUI - so, the "active" cursor is openGUI - while the "castingCursor is, well, castingCursor"
      SetSpell(spell, castingCursor);
    }
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);
      GUILayout.BeginHorizontal();
        Util.GUIPushColor(Color.cyan * GUI.color);
          GUILayout.Label(GetMsg("Mana"), "leftlabel");
          GUILayout.FlexibleSpace();
          int mana = Player.instance.ManaLeft;
          GUILayout.Label(mana.ToString() + " / " + Player.instance.MaxMana.ToString(), "rightlabel");
        Util.GUIPopColor();
      GUILayout.EndHorizontal();
      GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        bool clearPreview = true;
        foreach(SpellMenuItem spellMenuItem in spellMenuItems) {
          Texture2D icon;
          // Active icon when the spell is ready, selected and affordable; normal icon when it is
          // ready and affordable; disabled icon otherwise.
          if(spellMenuItem.spell.IsClearToCast
            && spell == spellMenuItem.spell
            && Player.instance.ManaLeft >= spellMenuItem.spell.attributes.Value(Attr.ManaCost)) {
            icon = spellMenuItem.icons.activeIcon;
          }
          else if(spellMenuItem.spell.IsClearToCast && Player.instance.ManaLeft >= spellMenuItem.spell.attributes.Value(Attr.ManaCost)) {
             icon = spellMenuItem.icons.normalIcon;
          }
          else {
             icon = spellMenuItem.icons.disabledIcon;
          }
          GUIContent button = Util.GUIContent(icon);
          Rect rect = GUILayoutUtility.GetRect(button, "iconbutton");
          
          // Either the button or its shortcut axis selects the spell; both are ignored while
          // meta-paused.
          if(GUI.Button(rect, button, "iconbutton") || InputHelper.GetButtonDown(spellMenuItem.shortcutAxis)) {
	    if(!PauseState.IsMetaPaused()) {
	      BroadcastMessage(
		"OnGameEvent", 
		new GameEvent(gameObject, "OnClick"),
		SendMessageOptions.DontRequireReceiver
		);
	      SetSpell(spellMenuItem.spell, spellMenuItem.cursor);
	      buildingGui.SetSpell(spellMenuItem.spell, true);
	    }
          }

          // Hovering an icon with no spell selected previews it in the building GUI and turns
          // clearPreview off, which skips the clear below.
          if(rect.Contains(Event.current.mousePosition) && spell == null && !buildingGui.BuildingIsSelected()) {
	    clearPreview = false;
	    buildingGui.SetSpell(spellMenuItem.spell, spell != null);
          }
        }

        // The preview is cleared only on a Repaint event and only when no icon is hovered, so a
        // preview set during hover stays until the mouse leaves.
        if(clearPreview && spell == null && Event.current.type == EventType.Repaint) {
	  buildingGui.SetSpell(null, false);
        }
        GUILayout.FlexibleSpace();
      GUILayout.EndHorizontal();
      GUILayout.FlexibleSpace();
    GUILayout.EndArea();
  }

  public void CancelSpell() {
    SetSpell(null, null);
    buildingGui.SetSpell(null, false);
  }

  public void SetSpell(Spell s, SpellCursor c) {
    // The previous cursor is deactivated first, even when the same cursor is set again.
    if(castingCursor != null) {
      castingCursor.Deactivate();
    } 

    castingCursor = c;
    spell = s;
    
    if(spell != null) {
      buildingGui.CancelBuilding();
	// A TargetMask of 0 casts with a null target and leaves nothing selected. Any other mask needs
	// a non-null cursor for DoCastingCursor.
	if(spell.TargetMask == 0) {  //no targets, so just cast it.
	  CastAgainst(null);
	  spell = null;
          castingCursor = null;
	}
	else {
	DoCastingCursor();
	}
    }
  }

  public void CastAgainstMany(List<RTSEntity> e) {
		bool ignoreMana = false;
		// Only the first cast passes ignoreMana as false: three targets give false, true, true. An
		// empty list casts nothing.
		foreach(RTSEntity s in e) {
			Spell.CastFromTemplate(Player.instance, spell, s, ignoreMana);
			ignoreMana = true;
		}
  }

  public void CastAgainst(RTSEntity e) {
		Spell.CastFromTemplate(Player.instance, spell, e, false);
    // Casts with a null target, as made by SetSpell, don't set the flag, so they re-arm nothing.
    if(e != null) {
      clearSelectionOnNext = true;
    }
  }

  protected void DoCastingCursor()
  {
    SelectionManager.instance.ClearSelection();
    castingCursor.SetSpell(spell);
    castingCursor.Activate();
  }

}
