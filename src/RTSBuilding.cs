/*
 * Defines placeable, sellable and upgradable buildings that sit on the grid.
 * InstantiateFromTemplate clones a template and every level in its upgrade chain as inactive
 * objects linked in both directions. Place and SetPlacementPoint then mark the grid nodes under
 * the placement mask. Upgrade hands those nodes and the selection to the next level and hides the
 * current one. Selling or destroying any level tears down the whole chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class RTSBuilding : RTSEntity {
    /// <summary>
    /// Indexed [row][column], that is [y][x]. Row 0 sets the width used by every grid loop below.
    /// </summary>
    public List<List<bool>> placementMask;
    public GameObject upgrade;
    /// <summary>
    /// Caches the component lookup behind upgradeBuilding.
    /// </summary>
    private RTSBuilding upgradeBuilding_c;
    protected GameObject previousLevel;
    private RTSBuilding previousBuilding_c;

	/// <summary>
	/// Grid coordinates of the mask's top-left cell. Upgrade copies them to the next level, and
	/// OnDestroy uses them to release nodes.
	/// </summary>
	private int placementX;
	private int placementY;

    // create upgrades and such
    static public RTSBuilding InstantiateFromTemplate(RTSBuilding template, GameObject owner) {
        // Each pass clones one level. The clone's upgrade field still names the next template, so
        // it drives the loop. On the next pass that field is overwritten with the new clone,
        // linking clone to clone in both directions.
        GameObject nextLevel = template.gameObject;
        GameObject result = null;
        RTSBuilding currentBuildingScript = null;
        RTSBuilding returnBuildingScript = null;
        while (nextLevel != null) {
            GameObject current =
                (GameObject)GameObject.Instantiate(
                    nextLevel,
                    Vector3.zero,
                    nextLevel.transform.rotation);
            RTSBuilding currentScript = (RTSBuilding)current.GetComponent(typeof(RTSBuilding));
            if (returnBuildingScript == null) {
                // The first clone, the base level, is what the caller gets back.
                returnBuildingScript = currentScript;
            }
            if (currentBuildingScript != null) {
                currentBuildingScript.upgrade = current;
                currentScript.previousLevel = currentBuildingScript.gameObject;
            }
            if (result == null) {
                result = current;
            }
            currentScript.owner = owner;
            currentBuildingScript = currentScript;
            nextLevel = currentScript.upgrade;
            // Start is called before deactivation so every level is initialized while still
            // hidden. The isStarted guard in RTSEntity.Start makes any later Start call do
            // nothing.
            currentScript.Start();
            current.SetActiveRecursively(false);
        }
        return returnBuildingScript;
    }

    /////////////////////////
    #region Props
    override protected void InitProperties() {
        base.InitProperties();
        // A mask that is already set is kept. Otherwise the "<key>.PlacementMask" property is
        // parsed, and it defaults to "1", a single placeable cell.
        if (placementMask == null) { // regular buildings only setup properties at start, substance buildings are set before instantiation
            string mask =
                Properties.instance.Get(
                    propertyKey + ".PlacementMask", "1");
            ParsePlacementMask(mask);
        }
    }

    protected void ParsePlacementMask(string mask) {
        // Rows are separated by ':' and cells by ','; only the exact text "1" counts as placeable.
        // For example, "1,1:1,0" gives two rows of two cells, with only the bottom-right cell left
        // free.
        string[] rows = mask.Split(':');
        int width = -1;
        int height = rows.Length;
        placementMask = new List<List<bool>>(height);
        foreach (string row in rows) {
            string[] cells = row.Split(',');
            if (width == -1) {
                width = cells.Length;
            }
            List<bool> placementRow = new List<bool>(width);
            // A row whose cell count differs from the first row logs an error and stops parsing.
            // The mask then keeps only the rows added before it.
            if (cells.Length != width) {
                Debug.LogError(
                    "Invalid placement mask '" + mask + "' for " + name +
                    ", got " + cells.Length + " cells when expecting " + width + ".");
                return;
            }
            foreach (string cell in cells) {
                bool placeable = false;
                if (cell == "1") {
                    placeable = true;
                }
                placementRow.Add(placeable);
            }
            placementMask.Add(placementRow);
        }
    }

    #endregion
    /////////////////////////

    #region Support for Upgrading buildings
    // sets and returns the next level
    public RTSBuilding upgradeBuilding {
        get {
            // The lookup runs only while nothing is cached and an upgrade object exists, so a null
            // result is retried on each call.
            if (upgradeBuilding_c == null && upgrade != null) {
                upgradeBuilding_c = (RTSBuilding)upgrade.GetComponent(typeof(RTSBuilding));
            }
            return upgradeBuilding_c;
        }
    }

    // sets and returns the prev level
    public RTSBuilding previousBuilding {
        get {
            if (previousBuilding_c == null && previousLevel != null) {
                previousBuilding_c = (RTSBuilding)previousLevel.GetComponent(typeof(RTSBuilding));
            }
            return previousBuilding_c;
        }
    }
    #endregion

    #region Inspector methods
    public override void ShowInspector(bool editable) {
        // Health and cost are shown for the player's own buildings, or for any building when the
        // view is read-only.
        if (owner == Player.instance.gameObject ||
            !editable) {

            if (!isImmortal) {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Health:", "leftlabel");
                GUILayout.FlexibleSpace();
                GUILayout.Label(currentHealth.ToString("f0") + " / " + attributes.Value(Attr.Health), "rightlabel");
                GUILayout.EndHorizontal();
            }
            if (!editable) {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Cost:", "leftlabel");
                GUILayout.FlexibleSpace();
                GUILayout.Label(CostLabel(this), "rightlabel");
                GUILayout.EndHorizontal();
            }
        }
        GUILayout.Label(GetMsg("Description"));
        // Sell and upgrade controls appear only when editing a building the player owns. The "s"
        // and "u" keys trigger them like clicks, and a meta-pause blocks both.
        if (editable && owner == Player.instance.gameObject) {
            GUILayout.Space(20);
            // Zero-cost buildings get no sell option.
            if (attributes.Value(Attr.Cost) > 0) {
                if (GUILayout.Button(GetMsg("Sell").Replace("@PRICE@", SellPrice().ToString())) ||
                    InputHelper.GetButtonDown("s")) {
                    if (!PauseState.IsMetaPaused()) {
                        Sell();
                        SelectionManager.instance.RemoveFromSelection(this);
                        BroadcastMessage("OnGameEvent",
                                         new GameEvent(gameObject, GameEvent.Event.OnClick),
                                         SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            if (upgradeBuilding != null) {
                // Affordability is checked here, not inside Upgrade.
                bool enabled = Player.instance.GoldLeft >= upgradeBuilding.attributes.Value(Attr.Cost);
                if (!enabled) {
                    Color c = GUI.color;
                    Color c2 = new Color(1f, 0.75f, 0.75f, 0.75f);
                    // An unaffordable upgrade button is drawn with the current GUI color
                    // multiplied by a faded red tint. The push is matched by the pop after the
                    // button.
                    Util.GUIPushColor(c * c2);
                }
                if (GUILayout.Button(GetMsg("Upgrade").Replace("@PRICE@", upgradeBuilding.attributes.Value(Attr.Cost).ToString())) ||
                    InputHelper.GetButtonDown("u")) {
                    if (enabled && !PauseState.IsMetaPaused()) {
                        Upgrade();
                        BroadcastMessage("OnGameEvent",
                                         new GameEvent(gameObject, GameEvent.Event.OnClick),
                                         SendMessageOptions.DontRequireReceiver);
                    }
                }
                if (!enabled) {
                    Util.GUIPopColor();
                }
            }
        }
    }
    #endregion

    public override void OnDestroy() {
        Grid g = GridManager.grid;
        // Nodes are released only while this level is active, and only where the node still holds
        // this object. Inactive levels of the chain never claimed nodes.
        if (gameObject.active) {
            for(int x = 0; x < placementMask[0].Count; x++) {
                for(int y = 0; y < placementMask.Count; y++) {
                    if (placementMask[y][x] == true &&
                        g.GetNode(placementX+x,placementY+y).GetBuilding() == gameObject) {
                        g.GetNode(placementX+x,placementY+y).RemoveBuilding();
                    }
                }
            }
        }
        RTSBuilding next = upgradeBuilding;
        // Destroys every later level, then every earlier one. The next link is read before each
        // SelfDestruct. The isDying guard in SelfDestruct stops the OnDestroy that each destroyed
        // level broadcasts from walking the chain back into levels already dying.
        while (next != null) {
            RTSBuilding keeper = next.upgradeBuilding;
            next.SelfDestruct();
            next = keeper;
        }
        RTSBuilding prev = previousBuilding;
        while (prev != null) {
            RTSBuilding keeper = prev.previousBuilding;
            prev.SelfDestruct();
            prev = keeper;
        }
        base.OnDestroy();
    }

	/// <summary>
	/// Assigns the placement x point, and y point 
	/// for loops over every grid cell the mask covers, right of and below the placement point.
	/// if the placement mask is true, then sets the node building to this building.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetPlacementPoint(int x, int y) {
		placementX = x;
		placementY = y;
		for (int xp = 0; xp < placementMask[0].Count; xp++) {
			for (int yp = 0; yp < placementMask.Count; yp++) {
				if (placementMask[yp][xp] == true) {
					GridManager.grid.GetNode(placementX+xp,placementY+yp).AddBuilding(gameObject); //Claiming every grid space based on the mask of this building.
				}
			}
		}

	}

    /// <summary>
    /// The building's transform follows the raw world position, but the grid claim uses a corrected
    /// position.
    /// </summary>
    public void Place(Vector3 mousePos) { // mousePos is the mouse location in world space
        transform.position = mousePos;

        // now we have to modify the mouse location slightly to get the proper placement.
        // first, center align the mask
        Vector3 cellSize = GridManager.grid.GetCellSize();
        // Shifts the point back by half the mask's size so the mask is centred on the cursor. With
        // 1-unit cells and a mask 3 wide and 2 tall, x drops by 1.5 and z by 1, and the nearest
        // node becomes the mask's top-left corner.
        mousePos.x = mousePos.x - ((cellSize.x * placementMask[0].Count) / 2);
        mousePos.z = mousePos.z - ((cellSize.z * placementMask.Count) / 2);
        // second, we need to align the upper lefthand corner of the mask on the closest node to the mouse
        Node closestNode = GridManager.grid.GetNodeForPos(mousePos,true);

		SetPlacementPoint(closestNode.GetX(), closestNode.GetY());
        if (!gameObject.active) {
            gameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Adds up the cost of this level and every earlier level. For example, a base level costing
    /// 100 upgraded to one costing 50 totals 150.
    /// </summary>
    protected float TotalCostF() {
        float cost = attributes.ValueAsFloat(Attr.Cost);
        if (previousLevel != null) {
            RTSTower script = (RTSTower)previousLevel.GetComponent(typeof(RTSTower));
            cost += script.TotalCostF();
        }
        return cost;
    }

    private float SellFactor() {
        float f;
        // A custom sell factor is used only at 0.1 or above; anything lower falls back to 0.75.
        if (attributes.ValueAsFloat(Attr.CustomSellFactor) >= 0.1) {
            f = attributes.ValueAsFloat(Attr.CustomSellFactor);
        }
        else {
            f = 0.75f;
        }
        if (!Player.instance.InGame) { // always sell for full price in the editor
            f = 1.0f;
        }
        return f;
    }

    public int SellPrice() {
        // The result is truncated. With a total of 150 and a factor of 0.75, 112.5 becomes 112.
        return (int)(TotalCostF() * SellFactor());
    }

    public void Sell() {
        Player.instance.AddGold(SellPrice());
        if (owner == Player.instance.gameObject) {
            // BalanceEngine hears only about sales of player-owned buildings.
            BalanceEngine.PlayerHasSelected(componentId);
        }
        BroadcastMessage("OnGameEvent",
                         new GameEvent(gameObject,GameEvent.Event.OnSell),
                         SendMessageOptions.DontRequireReceiver);
        SelfDestruct();
    }

    public virtual void Upgrade() {
        if (upgradeBuilding != null) {
            Player.instance.SpendGold(upgradeBuilding.attributes.Value(Attr.Cost));
            // The next level takes over this level's position and grid origin before it is
            // activated, so its own OnDestroy can release the same nodes later.
            upgrade.transform.position = this.transform.position;
            upgradeBuilding.placementX = placementX;
            upgradeBuilding.placementY = placementY;
            upgrade.SetActiveRecursively(true);
            for(int x = 0; x < placementMask[0].Count; x++) {
                for(int y = 0; y < placementMask.Count; y++) {
                    if (placementMask[y][x] == true) {
                        // Swaps the occupant of every claimed node to the upgrade object.
                        GridManager.grid.GetNode(placementX+x,placementY+y).ReplaceBuilding(upgrade);
                    }
                }
            }
            SelectionManager.instance.ReplaceSelection(this, upgradeBuilding);
            BroadcastMessage("OnGameEvent",
                             new GameEvent(gameObject,GameEvent.Event.OnUpgradeBuilding),
                             SendMessageOptions.DontRequireReceiver);
            // Hiding this level last lets the broadcast above reach it while it is still active.
            // The hidden object stays in the chain, so it can be found again as previousBuilding.
            gameObject.SetActiveRecursively(false);
        }
    }
}
