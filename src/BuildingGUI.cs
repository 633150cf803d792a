/*
 * Draws the side panel for choosing buildings and for showing a spell or the selected entity, and
 * steers a placement cursor. Start clones the cursor template, calls BalanceEngine.PlayerCanAccess
 * for each menu building and the upgrades chained after it, and builds one button per menu item.
 * On each layout event OnSubGUI copies the fields that clicks can change into their *State twins
 * and draws one panel from those copies: a spell first, then the selection, then a chosen
 * building, else the bare menu. SetBuilding changes the chosen building and the cursor together.
 */
using System;
using UnityEngine;

public partial class BuildingGUI : GUIBehavior {
    public SpellbookGUI spellGUI;
    public BuildingMenuItem[] buildingMenuItems;
    public BuildingPlacementCursor placementCursorTemplate;

    protected BuildingPlacementCursor placementCursor;

    private GameConfig gc;
    private RTSEntity selection;
    private RTSBuilding buildingState;
    private Spell spell;
    private Spell spellState;
    private bool showSpellCancelButton;
    private bool showSpellCancelButtonState;
    private bool spellIsCastable;
    private bool spellIsCastableState;
    public override void Start() {
        gc = GameConfig.instance;

        placementCursor = (BuildingPlacementCursor)
            GameObject.Instantiate(
                placementCursorTemplate,
                placementCursorTemplate.transform.position,
                placementCursorTemplate.transform.rotation
            );
        // Started and linked to this GUI by hand straight after cloning, then kept inactive until
        // a building is chosen for placing.
        placementCursor.Start();
        placementCursor.SetGUI(this);
        placementCursor.Deactivate();

        foreach (BuildingMenuItem bmi in buildingMenuItems) {

            RTSBuilding upgrade = null;
            bmi.icons = gc.namedIconSet[bmi.namedIconSet];

            // The menu building itself is passed on whatever its componentId; in the upgrade walk
            // below, NotApplicable entries are skipped.
            BalanceEngine.PlayerCanAccess(bmi.building.componentId);

            if (bmi.building.upgrade != null) {
                upgrade = (RTSBuilding) bmi.building.upgrade.GetComponent(typeof (RTSBuilding));
            }
            // Follows upgrade links until a building has none, so for a chain A, B, C both B and C
            // are passed on.
            while (upgrade != null) {
                if (upgrade.componentId != BEComponent.NotApplicable) {
                    BalanceEngine.PlayerCanAccess(upgrade.componentId);
                }
                if (upgrade.upgrade != null) {
                    upgrade = (RTSBuilding) upgrade.upgrade.GetComponent(typeof (RTSBuilding));
                } else {
                    upgrade = null;
                }
            }
        }

        // Built after the loop above, because GetIconForBuilding reads the icons that loop
        // assigns.
        buildingButtons = new GUIContent[buildingMenuItems.Length];
        for (int i = 0; i < buildingMenuItems.Length; i++) {
            buildingButtons[i] = Util.GUIContent(GetIconForBuilding(buildingMenuItems[i]));
        }
    }

    private bool showBuildingCancelButton;
    private bool showBuildingCancelButtonState;
    public override void OnSubGUI() {
        // Unity runs OnGUI for layout and again for repaint and input, and GUILayout needs the
        // same calls in each pass. Copying state only on layout keeps the panel fixed for the
        // frame, even when a button handler changes the spell, the building or the cancel flags
        // midway.
        if (Event.current.type == EventType.layout) {
            if (SelectionManager.instance.GetSelection().Count > 0)
                selection = SelectionManager.instance.GetSelection()[0];
            else
                selection = null;
            buildingState = building;
            spellState = spell;
            showSpellCancelButtonState = showSpellCancelButton;
            spellIsCastableState = spellIsCastable;
            showBuildingCancelButtonState = showBuildingCancelButton;
            // Setup ToggleButton icons
            for (int i = 0; i < buildingMenuItems.Length; i++) {
                // Refreshed each layout pass so gold changes and the current choice show in the
                // icons.
                buildingButtons[i].image = GetIconForBuilding(buildingMenuItems[i]);
            }
        }

        if (spellState != null) {
            DoSpellInfoGUI();
        } else if (selection != null) {
            DoSelectedEntityGUI();
        } else if (buildingState != null) {
            DoCreateBuildingGUI();
        } else {
            DoBuildingMenuGUI();
        }
    }

    public void SetSpell(Spell s, bool showCancelButton) {
        spell = s;
        showSpellCancelButton = showCancelButton;
        if (s != null) {
            spellIsCastable = true;
        }
    }

    private void DoSpellInfoGUI() {
        GUILayout.BeginArea(
            layoutInfo.LayoutRect,
            Util.GUIContent(LevelAwareLabel(spellState)),
            GUI.skin.window
        );

        DoBuildingMenuButtons();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        spellState.ShowInspector(spellIsCastableState);

        GUILayout.FlexibleSpace();

        if (showSpellCancelButtonState) {
            if (GUILayout.Button("Cancel [esc]")) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                spellGUI.CancelSpell();
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    private void DoSelectedEntityGUI() {
        GUILayout.BeginArea(
            layoutInfo.LayoutRect,
            Util.GUIContent(LevelAwareLabel(selection)),
            GUI.skin.window
        );

        DoBuildingMenuButtons();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        selection.ShowInspector(true);

        GUILayout.FlexibleSpace();

        // The Cancel button or the cancel input drops the shown entity from the selection; the
        // panel switches at the next layout pass.
        if (GUILayout.Button("Cancel [esc]")
        || InputHelper.GetCancelDown(true)) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
            SelectionManager.instance.RemoveFromSelection(selection);
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    private void DoCreateBuildingGUI() {
        GUILayout.BeginArea(
            layoutInfo.LayoutRect,
            Util.GUIContent(LevelAwareLabel(buildingState)),
            GUI.skin.window
        );

        DoBuildingMenuButtons();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        buildingState.ShowInspector(false);

        GUILayout.FlexibleSpace();

        // Only a building chosen for placing has a cancel; a hover preview does not.
        if (showBuildingCancelButtonState) {
            if (GUILayout.Button("Cancel [esc]")
            || InputHelper.GetCancelDown(true)) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                SetBuilding(-1, false);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    private void DoBuildingMenuGUI() {
        GUILayout.BeginArea(
            layoutInfo.LayoutRect,
            Util.GUIContent(GetMsg("DisplayName")),
            GUI.skin.window
        );

        DoBuildingMenuButtons();

        GUILayout.FlexibleSpace();

        GUILayout.EndArea();
    }

    private RTSBuilding building;
    private GUIContent[] buildingButtons;
    private int chosenBuildingType = -1;

    private Texture2D GetIconForBuilding(BuildingMenuItem bmi) {
        // Items the player can't afford show the disabled icon. Matching is by display name
        // because, while placing, buildingState is the copy SetBuilding made, not the menu's
        // template.
        if (Player.instance.GoldLeft >= bmi.building.attributes.Value(Attr.Cost)) {
            if ((buildingState != null)
            && (buildingState.GetMsg("DisplayName") == bmi.building.GetMsg("DisplayName"))
            && showBuildingCancelButtonState
            )
                return bmi.icons.activeIcon;
            else
                return bmi.icons.normalIcon;
        } else {
            return bmi.icons.disabledIcon;
        }
    }

    protected Vector2 scrollPosition;
    private void DoBuildingMenuButtons() {

        bool addedLayout = false;
        bool shouldReset = false;

        // True while laying out the first row, two buttons with the gold readout beside them.
        // Later rows hold four buttons starting at index 2, so 7 items give rows 0-1 plus gold,
        // 2-5, and 6, the last closed after the loop.
        bool even = true;
        for (int i = 0; i < buildingMenuItems.Length; i++) {
            if (even) {
                if ((i % 2) == 0) {
                    GUILayout.BeginHorizontal();
                    addedLayout = true;
                }
            } else {
                if (((i - 2) % 4) == 0) {
                    GUILayout.BeginHorizontal();
                    addedLayout = true;
                }
            }

            // GetRect reserves the button's space so the same rect can be both drawn and tested
            // for hover.
            Rect buttonRect = GUILayoutUtility.GetRect(buildingButtons[i], "iconbutton");
            // A click or the item's shortcut chooses it for placing; hovering previews it only
            // when nothing is chosen for placing, and only if it is not already the chosen item.
            if (GUI.Button(buttonRect, buildingButtons[i], "iconbutton")
            || InputHelper.GetButtonDown(buildingMenuItems[i].shortcutAxis)) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                shouldReset = false;
                SetBuilding(i, true);
            } else if (buttonRect.Contains(Event.current.mousePosition) &&
                       !showBuildingCancelButton) {
                shouldReset = false;
                if (i != chosenBuildingType) {
                    SetBuilding(i, false);
                }
            } else if (i == chosenBuildingType && Event.current.type == EventType.repaint) {
                shouldReset = true;
            }

            if (even) {
                if ((i % 2) == 1) {
                    GUILayout.BeginHorizontal();
                    // Multiplying by GUI.color keeps any tint or alpha already in effect.
                    Util.GUIPushColor(Color.yellow * GUI.color);
                    GUILayout.Label(GetMsg("GoldLeft"), "leftlabel");
                    GUILayout.FlexibleSpace();
                    GUILayout.Label(Player.instance.GoldLeft.ToString(), "rightlabel");
                    Util.GUIPopColor();
                    GUILayout.EndHorizontal();
                    // The second EndHorizontal closes the row opened at index 0.
                    GUILayout.EndHorizontal();
                    addedLayout = false;
                    even = false;
                }
            } else {
                if (((i - 2) % 4) == 3) {
                    GUILayout.EndHorizontal();
                    addedLayout = false;
                }
            }
        }

        // Closes a last row with fewer than four buttons.
        if (addedLayout)
            GUILayout.EndHorizontal();

        // Clears a hover preview once the mouse has left the chosen button, but never a building
        // chosen for placing.
        if (shouldReset && !showBuildingCancelButton && chosenBuildingType != -1)
            SetBuilding(-1, false);
    }

    // The copy the placement cursor holds while a building is chosen for placing.
    private RTSBuilding placing;

    /// <summary>
    /// Makes menu item index the building shown, or none with -1. A building chosen for placing
    /// (showCancelButton, set by a click or its shortcut) drives the placement cursor with a new
    /// copy of its upgrade chain owned by the player, so the menu's building stays a template and
    /// each placement (followed by ResetBuilding) gets its own; a hovered one (false) is only
    /// previewed, and the cursor is put away.
    /// </summary>
    public void SetBuilding(int index, bool showCancelButton) {
        chosenBuildingType = index;
        showBuildingCancelButton = showCancelButton;
        // A copy that was never placed is not needed any more.
        if (placing != null && !placing.gameObject.active) {
            GameObject g = placing.gameObject;
            while (g != null) {
                Destroy(g);
                // Destroy is deferred rather than immediate, so the component is still there to
                // give the next link in the chain.
                g = ((RTSBuilding) g.GetComponent(typeof(RTSBuilding))).upgrade;
            }
        }
        placing = null;
        building = index >= 0 ? buildingMenuItems[index].building : null;
        if (building != null && showCancelButton) {
            building = placing = RTSBuilding.InstantiateFromTemplate(building, Player.instance.gameObject);
        }

        placementCursor.SetBuilding(building);
        if (building != null && showCancelButton) {
            placementCursor.Activate();
        } else {
            placementCursor.Deactivate();
        }
    }

    public void CancelBuilding() {
        SetBuilding(-1, false);
    }

    public void ResetBuilding() {
        // Reissues the current choice; since only an inactive copy is destroyed, a copy that has
        // become active stays and a fresh one replaces it.
        SetBuilding(chosenBuildingType, showBuildingCancelButton);
    }

    /// <summary>
    /// False while a building is only previewed by hover.
    /// </summary>
    public bool BuildingIsSelected() {
        return building != null && showBuildingCancelButton;
    }

    public string LevelAwareLabel(AttributedBehaviour ab) {
        string displayName = ab.GetMsg("DisplayName");
        // The level suffix shows only above zero, e.g. level 2 gives "Name (Lvl.2)".
        if (ab.properties.ContainsKey(Property.Level)
            && ((int) ab.properties [Property.Level]) > 0) {
            displayName += " (Lvl." + ((int) ab.properties [Property.Level]) + ")";
        }
        return displayName;
    }

}
