/*
 * Shows a ghost cube that follows the mouse over the floor while a building is being placed,
 * snapping it to grid nodes and coloring it by whether the footprint fits and the player can
 * afford it. Activate makes this the current cursor and shows it. Update then runs every frame: it
 * raycasts, snaps and sizes the cube from the building's placementMask, checks the grid and the
 * gold, and reacts to clicks. A child attack-radius sphere is created lazily and shown only on
 * valid spots. SetGUI and SetBuilding supply the gui and building that Update relies on.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingPlacementCursor : RTSCursor {
	protected BuildingGUI gui;
	protected RTSBuilding building;

	public GameObject actualCube;
	public GameObject radiusSphere;

	public Color grayGhost; // deprecated
	public Color goodColor;
	public Color badColor;

	public void SetGUI(BuildingGUI g) {
		gui = g;
	}
	public void SetBuilding(RTSBuilding b) {
		building = b;
	}

	protected bool isActive;
	public override bool IsActive() {
		return isActive;
	}

	protected GameObject radiusSphereInstance = null;

	/// <summary>
	/// Creates the sphere once as a hidden child at the cursor's origin. Because its scale is local
	/// to this object, the radius is divided by the parent's largest scale axis and doubled into a
	/// diameter. For example, AttackRadius 3 with parent scale (2,1,2) gives 3 / 2 * 2 = 3 locally,
	/// which is 6 wide in world x. Without a building that has AttackRadius, the scale is zero.
	/// </summary>
	private void UpdateSphere() {
		if (radiusSphereInstance == null) {
			radiusSphereInstance = (GameObject) Instantiate(radiusSphere, radiusSphere.transform.position, radiusSphere.transform.rotation);
			radiusSphereInstance.transform.parent = transform;
			radiusSphereInstance.transform.localPosition = Vector3.zero;
			DisableSphere();
		}

		if (building != null && building.attributes.Has(Attr.AttackRadius)) {
			float maxScale = Mathf.Max(transform.localScale.x, Mathf.Max(transform.localScale.y, transform.localScale.z));
			float scale = building.attributes.ValueAsFloat(Attr.AttackRadius) / maxScale * 2;
			radiusSphereInstance.transform.localScale = new Vector3(scale, scale, scale);
		} else {
			radiusSphereInstance.transform.localScale = Vector3.zero;
		}
	}
	private void EnableSphere() {
		UpdateSphere();
		// Dereferences building, so this is only reached from the valid-spot branch of Update,
		// where a building has been placed into the check.
		if (!radiusSphereInstance.active && building.attributes.Has(Attr.AttackRadius)) {
			radiusSphereInstance.SetActiveRecursively(true);
		}
	}
	private void DisableSphere() {
		if (radiusSphereInstance.active) {
			radiusSphereInstance.SetActiveRecursively(false);
		}
	}

	public override void OnStart() {
		UpdateSphere();
		base.OnStart();
	}

	/// <summary>
	/// The guard makes repeated Activate calls harmless. Update is called directly so the cube's
	/// position and color are right in the same frame it becomes visible.
	/// </summary>
	public override void Activate() {
		if (!isActive) {
			RTSCursor.SetCurrentCursor(this);
			gameObject.SetActiveRecursively(true);
			UpdateSphere();
			DisableSphere();
			Update();
			isActive = true;
		}
	}

	public override void Deactivate() {
		RTSCursor.UnsetCurrentCursor(this);
		isActive = false;
		gameObject.SetActiveRecursively(false);
		DisableSphere();
	}

	private void Update() {
		// Cancel drops the building choice through the gui and skips the rest of the frame.
		if (InputHelper.GetCancelDown(true)) {
			gui.SetBuilding(-1, false);
			return;
		}

		RaycastHit r = new RaycastHit();
		if (InputHelper.RaycastAgainstFloor(out r)) {
			Node n = GridManager.grid.GetNodeForPos(r.point, true);
			Vector3 cubePos = n.GetPos();

			Vector3 gridSize = GridManager.grid.GetCellSize();

			List<List<bool>> grid = null;
			if (building != null) {

				int orientation = CameraController.Instance.Orientation;
				int xSign = 1;
				int zSign = 1;
				// For footprints with an even number of cells, the center falls on a cell border,
				// so the cube is shifted half a cell. The orientation flips the direction of that
				// shift. For example, a 2-wide mask with cell width 1 moves x by +0.5 at
				// orientation 0 and by -0.5 at orientation 1.
				switch (orientation) {
				case 1: // SW
					xSign = -1;
					break;
				case 2: // NW
					xSign = -1;
					zSign = -1;
					break;
				case 3: // NE
					zSign = -1;
					break;
				}

				grid = building.placementMask;
				if (grid[0].Count % 2 == 0) {
					cubePos.x += xSign * gridSize.x / 2;
				}
				if (grid.Count % 2 == 0) {
					cubePos.z += zSign * gridSize.z / 2;
				}
				gameObject.transform.position = cubePos; // to get feedback about snap-to-grid

				// Takes the floor height, then steps back half the footprint to the corner node
				// that the grid check uses. For a 3x3 mask with 1-unit cells, that is -1.5 in x
				// and in z.
				Vector3 worldPos = r.point;
				cubePos.y = worldPos.y;
				Vector3 worldCenter = cubePos;

				// as we go from ground to a grid position on our building, ghost sprite walks toward cursor
				worldCenter.x -= gridSize.x * grid[0].Count / 2;
				worldCenter.z -= gridSize.z * grid.Count / 2;
				n = GridManager.grid.GetNodeForPos(worldCenter, true);

				// Stretches the cube over the footprint in x and z and keeps its own height.
				actualCube.transform.localScale = new Vector3(grid[0].Count * gridSize.x, actualCube.transform.localScale.y, grid.Count * gridSize.z);
			}

			// When a building is set, n is the corner node. Otherwise it is the node under the
			// cursor and grid stays null.
			if (n != null) {
				if (GridManager.grid.CanReallyAddBuilding(n.GetX(), n.GetY(), grid) && 
				    Player.instance.GoldLeft >= building.attributes.Value(Attr.Cost)
				) {
					actualCube.renderer.material.color = goodColor;
					EnableSphere();
					// A left click counts only when there is no current GUI event or that event is
					// not a MouseUp.
					if (Input.GetMouseButtonDown(0) && (Event.current == null || Event.current.type != EventType.MouseUp)) {
						Player.instance.SpendGold(building.attributes.Value(Attr.Cost));
						// Gold is spent before placing, then the gui choice is reset, and
						// OnGameEvent goes to this object and its children.
						building.Place(cubePos);
						gui.ResetBuilding();
	    			BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnPlaceBuilding"), SendMessageOptions.DontRequireReceiver);
					}
				} else {
					DisableSphere();
					actualCube.renderer.material.color = badColor;
					// Clicking on an invalid spot cancels placement instead of placing.
					if (Input.GetMouseButtonDown(0) && (Event.current == null || Event.current.type != EventType.MouseUp)) {
						gui.SetBuilding(-1, false);
					}
				}
			} else {
				DisableSphere();
				actualCube.renderer.material.color = badColor;
				if (Input.GetMouseButtonDown(0) && (Event.current == null || Event.current.type != EventType.MouseUp)) {
					gui.SetBuilding(-1, false);
				}
			}
		} else {
			DisableSphere();
			// If the floor is not hit, the cube is made fully transparent and clicks are ignored.
			actualCube.renderer.material.color = Color.clear;
		}
	}
}
