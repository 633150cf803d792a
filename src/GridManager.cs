/*
 * Builds the level grid from a text definition, places spawn points, buildings, props and routes,
 * and owns the pathfinder over that grid. Start parses the definition once and then wraps the grid
 * in a path node grid and a finder. The callback added to the grid sends open and close notices to
 * UpdatePathing, and LateUpdate applies the resulting invalidations. Static accessors find the
 * scene's manager and cache its grid until a new level loads. Targets register in possibleTargets,
 * and GetTargetFor picks the nearest one an entity can use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GridManager : MonoBehaviour {
	private static GridManager s_Instance;
	private static Grid s_Grid;

	public static GridManager instance {
		get {
			if (s_Instance == null) {
				s_Instance = (GridManager) FindObjectOfType(typeof(GridManager));
				// Start is run here so the grid is parsed even if the instance is used before
				// Unity calls Start. Start does nothing once gridTmp exists.
				if (s_Instance != null)
					s_Instance.Start();
			}
			return(s_Instance);
		}
	}

	public static Grid grid {
		get {
			// The cached grid stays until OnLevelWasLoaded or ResetGrid clears it.
			if (s_Grid == null)
				s_Grid = instance.GetGrid();
			return(s_Grid);
		}
	}

	private void OnLevelWasLoaded(int level) {
		// Clearing both statics makes the next access look up the new scene's manager and grid.
		s_Instance = null;
		s_Grid = null;
	}

	private void OnDrawGizmosSelected() {
		if (Application.isPlaying) {
			if (s_Grid != null) {
				for (int i = 0, l = s_Grid.GetNumNodes(); i < l; ++i) {
					Node node = s_Grid.GetNode(i);
					// Red marks cells where actors cannot be added and green marks cells where
					// buildings cannot, so a cell that blocks both draws yellow.
					Gizmos.color = new Color(node.CanAddActor() ? 0.0f : 1.0f, node.CanAddBuilding() ? 0.0f : 1.0f, 0.0f, 0.2f);
					Vector3 pos = node.GetPos();
					Vector3 offset = new Vector3(0.0f, 2.0f, 0.0f);
					Gizmos.DrawCube(pos, offset + s_Grid.GetCellSize());
				}
			}
		}
	}

	private bool hasParsedGridDef = false;

	protected void ParseGridDefinition(string data) {
		// Stops a second call from adding spawn points, buildings or routes twice. ResetGrid
		// clears this flag.
		if (hasParsedGridDef) {
			return;
		}

		char[] delims = { ' ', '\t' };
		PrefabProvider pp = PrefabProvider.instance;

		// Each line is one command. Text after '#' is ignored, blank lines are skipped, and fields
		// are separated by spaces or tabs.
		foreach (string rawLine in data.Split('\n')) {
			string line = rawLine.Split('#')[0].Trim();
			if (line != "") {
				bool obstructsActors;
				bool obstructsBuildings;
				bool isTarget;
				RTSBuilding obj;
				GameObject res = null;
				string[] args = line.Split(delims);
				switch (args[0]) {
					case "grid":
					// "grid X:Y" must come before the commands that use gridTmp or xSize/ySize,
					// because it creates the grid and scales this object. For example, grid 10:8
					// with 5-unit nodes gives 50 by 40.
					string[] gridParams = args[1].Split(':');
					this.xSize = InputHelper.ParseInt(gridParams[0]);
					this.ySize = InputHelper.ParseInt(gridParams[1]);

					transform.localScale = new Vector3(xSize * nodeXSize, 1.0f, ySize * nodeYSize);
					gridTmp = new Grid(this.xSize, this.ySize, new Vector3((float) xSize * nodeXSize, 1.0f, (float) ySize * nodeYSize));
					break;
					case "spawn":
					string[] spawnParams = args[1].Split(':');
					// Coordinates accept lists and ranges, so "spawn 0..2:4" adds spawn points at
					// (0,4), (1,4) and (2,4).
					foreach (int x in MultiCoordDefToList(spawnParams[0])) {
						foreach (int y in MultiCoordDefToList(spawnParams[1])) {
							grid.AddSpawnPoint(x, y);
						}
					}
					break;
					case "camera":
					string[] locStr = args[1].Split(':');
					string[] rotStr = args[2].Split(':');
					// Creates a marker with integer position and Euler angles, which the camera
					// controller then uses as its default target.
					baseCameraPosition = new GameObject("_baseCameraPosition");
					baseCameraPosition.transform.localPosition = new Vector3(InputHelper.ParseInt(locStr[0]), InputHelper.ParseInt(locStr[1]), InputHelper.ParseInt(locStr[2]));
					baseCameraPosition.transform.localRotation = Quaternion.Euler(InputHelper.ParseInt(rotStr[0]), InputHelper.ParseInt(rotStr[1]), InputHelper.ParseInt(rotStr[2]));
					CameraController.Instance.SetDefaultTarget(baseCameraPosition.transform);
					break;
					case "terrain":
					// The material is looked up by terrain name. Tiling and water type come from
					// Properties keys prefixed with the same name, defaulting to 1, 1 and Day.
					Material mat = pp.terrainSet[args[1]];
					DynamicMixMapGenerator dmmg = (DynamicMixMapGenerator) gameObject.GetComponent(typeof(DynamicMixMapGenerator));
					dmmg.enabled = true;
					dmmg.tileX = Properties.instance.Get(args[1] + ".TileX", 1);
					dmmg.tileY = Properties.instance.Get(args[1] + ".TileY", 1);
					if (WaterManager.instance) {
						WaterManager.instance.SetWaterType(Properties.instance.Get<WaterType>(args[1] + ".WaterType", WaterType.Day));
					}
					renderer.material = mat;
					break;
					case "building":
					string[] coords = args[1].Split(':');
					int xOffset = InputHelper.ParseInt(coords[0]);
					int yOffset = InputHelper.ParseInt(coords[1]);
					if (pp.prefabSet.ContainsKey(args[2])) {
						res = pp.prefabSet[args[2]];
					} else {
						// An unknown prefab name logs the whole line and skips it.
						Debug.LogError("Unknown prefab '" + args[2] + "'!  Full line is: '" + rawLine + "'.");
						break;
					}
					bool isPlayers = bool.Parse(args[3]);
					obj = (RTSBuilding) res.GetComponent(typeof(RTSBuilding));
					Node n = grid.GetNode(xOffset, yOffset);
					Vector3 v = n.GetPos();
					Vector3 cellSize = grid.GetCellSize();
					if (Application.isPlaying) {
						// A building whose fourth field is true is owned by the player object; any
						// other building gets no owner.
						RTSBuilding buildingObj = RTSBuilding.InstantiateFromTemplate(obj, isPlayers ? Player.instance.gameObject : null);
						List<List<bool>> buildingGrid = buildingObj.placementMask;
						// A mask with an even number of columns or rows has no centre cell, so the
						// building shifts half a cell to sit between cells. For example, a mask
						// two columns wide and three rows deep moves half a cell in x only.
						if (buildingGrid[0].Count % 2 == 0) v.x += cellSize.x / 2.0f;
						if (buildingGrid.Count % 2 == 0) v.z += cellSize.z / 2.0f;
						v.y = 0.0f;
						buildingObj.Place(v);
					}
					break;
					case "prop":
					string[] propCoords = args[1].Split(':');
					Vector3 pos = grid.GetNode(InputHelper.ParseInt(propCoords[0]), InputHelper.ParseInt(propCoords[1])).GetPos();
					pos.y = 0.0f;
					// The third field is a yaw in degrees, added to the prefab's own rotation.
					Vector3 rotation = new Vector3(0.0f, (float) InputHelper.ParseInt(args[2]), 0.0f);
					res = pp.prefabSet[args[3]];
					if (Application.isPlaying) {
						GameObject go = (GameObject) Instantiate(res);
						go.transform.position = pos;
						go.transform.rotation = Quaternion.Euler(go.transform.rotation.eulerAngles + rotation);
						go.SetActiveRecursively(true);
					}
					break;
					case "subroute":
					string[] srcCoords = args[1].Split(':');
					string[] destCoords = args[2].Split(':');
					// Every source cell in the ranges is paired with every destination cell, so a
					// 2-cell source and a 3-cell destination add six routes. Cells outside the
					// grid are logged and skipped.
					foreach (int x in MultiCoordDefToList(srcCoords[0])) {
						foreach (int y in MultiCoordDefToList(srcCoords[1])) {
							Node srcNode = gridTmp.GetNode(x, y);
							if (srcNode == null) {
								Debug.Log("Invalid source node " + x + ", " + y);
							} else {
								foreach (int destX in MultiCoordDefToList(destCoords[0])) {
									foreach (int destY in MultiCoordDefToList(destCoords[1])) {
										Node destNode = gridTmp.GetNode(destX, destY);
										if (destNode == null) {
											Debug.Log("Invalid dest node " + destX + ", " + destY);
										} else {
											grid.AddRequiredRoute(srcNode, destNode, false);
										}
									}
								}
							}
						}
					}
					break;
					case "route":
					string[] srcCoords2 = args[1].Split(':');
					string[] destCoords2 = args[2].Split(':');
					// Expands coordinates the same way as subroute, but passes true to
					// AddRequiredRoute.
					foreach (int x in MultiCoordDefToList(srcCoords2[0])) {
						foreach (int y in MultiCoordDefToList(srcCoords2[1])) {
							Node srcNode = gridTmp.GetNode(x, y);
							if (srcNode == null) {
								Debug.Log("Invalid source node " + x + ", " + y);
							} else {
								foreach (int destX in MultiCoordDefToList(destCoords2[0])) {
									foreach (int destY in MultiCoordDefToList(destCoords2[1])) {
										Node destNode = gridTmp.GetNode(destX, destY);
										if (destNode == null) {
											Debug.Log("Invalid dest node " + destX + ", " + destY);
										} else {
											grid.AddRequiredRoute(srcNode, destNode, true);
										}
									}
								}
							}
						}
					}
					break;
					case "fixedmaze":
					// Accepted and ignored.
					break;
					default:
					// Any other first field is a three-character cell code. A 'u' in the first
					// position clears actor obstruction, a 'b' in the second clears building
					// obstruction, and a 't' in the third clears the target flag. Any other
					// character in a position sets that flag.
					if (args[0][0] == 'u') obstructsActors = false; else obstructsActors = true;
					if (args[0][1] == 'b') obstructsBuildings = false; else obstructsBuildings = true;
					if (args[0][2] == 't') isTarget = false; else isTarget = true;
					for (int i = 1; i < args.Length; ++i) {
						string[] cellCoords;
						// "fill" expands to the whole grid, 0..xSize-1 by 0..ySize-1.
						if (args[i] == "fill") {
							cellCoords = new string[2];
							cellCoords[0] = "0.." + (xSize - 1);
							cellCoords[1] = "0.." + (ySize - 1);
						} else {
							cellCoords = args[i].Split(':');
						}
						foreach (int x in MultiCoordDefToList(cellCoords[0])) {
							foreach (int y in MultiCoordDefToList(cellCoords[1])) {
								Node node = gridTmp.GetNode(x, y);
								if (node == null) {
									Debug.Log("Invalid node " + x + ", " + y);
								} else {
									node.SetObstructsActors(obstructsActors);
									node.SetObstructsBuildings(obstructsBuildings);
									node.SetIsTarget(isTarget);
								}
							}
						}
					}
					break;
				}
			}
		}
		hasParsedGridDef = true;

		// The callback is added only after parsing. From then on, grid changes reach
		// UpdatePathing, which relies on the pGrid and pFinder that Start creates right after this
		// method returns.
		gridTmp.AddCallback(GetCallback());
	}

	/// <summary>
	/// Expands a comma-separated list of numbers and inclusive ranges written a..b, so "1,3..5"
	/// gives 1, 3, 4, 5. Splitting "3..5" on '.' yields "3", "" and "5", which is why the end is
	/// read from index 2. Text that starts with a dot is parsed as a single number.
	/// </summary>
	protected List<int> MultiCoordDefToList(string numSet) {
		List<int> rslt = new List<int>();

		foreach (string numStr in numSet.Split(',')) {
			if (numStr.IndexOf('.') > 0) {
				string[] multiRslt = numStr.Split('.');
				int start = InputHelper.ParseInt(multiRslt[0]);
				int end = InputHelper.ParseInt(multiRslt[2]);
				for (int i = start; i <= end; ++i) {
					rslt.Add(i);
				}
			} else {
				rslt.Add(InputHelper.ParseInt(numStr));
			}
		}

		return(rslt);
	}

	public float nodeXSize = 5.0f, nodeYSize = 5.0f;
	protected GridCallback GetCallback() {
		return (bool isOpening, Vector3 pos) => {
			UpdatePathing(isOpening, pos);
		};
	}

	protected List<Target> possibleTargets = new List<Target>(128);
	public List<Target> GetPossibleTargets() {
		return(possibleTargets);
	}
	public void AddPossibleTarget(Target t) {
		possibleTargets.Add(t);
	}
	public void RemovePossibleTarget(Target t) {
		possibleTargets.Remove(t);
	}

	/// <summary>
	/// Returns the nearest target the entity can use, or null when none qualifies. Only a target
	/// closer than the best so far gets the more costly IsValidFor check, with distance enforced.
	/// An item with no owner and no transform reports an infinite position, which never beats the
	/// starting infinity.
	/// </summary>
	public Target GetTargetFor(RTSEntity e) {
		Target rslt = null;
		float minDistSqr = float.PositiveInfinity;
		float distSqr;
		Vector3 myPos = e.transform.position;
		foreach (Target t in possibleTargets) {
			if (t != null) {
				if (t.IsValid()) {
					distSqr = (myPos - t.position).sqrMagnitude;
					if (distSqr < minDistSqr && t.IsValidFor(e, false)) {
						minDistSqr = distSqr;
						rslt = t;
					}
				}
			}
		}

		return(rslt);
	}

	protected void ResetGrid() {
		gridTmp = null;
		// The static grid would otherwise still be the old one while the definition is parsed again.
		s_Grid = null;
		rtsNodes = new Dictionary<Node, RTSNode>();
		hasParsedGridDef = false;
		// With gridTmp null, Start parses the definition again and rebuilds pGrid and pFinder.
		Start();
	}

	protected Dictionary<Node, RTSNode> rtsNodes = new Dictionary<Node, RTSNode>();
	/// <summary>
	/// Creates one RTSNode per grid cell from rtsNodeTemplate on first request and reuses it
	/// afterwards. Start is called directly so the node is set up before it is returned.
	/// </summary>
	public RTSNode GetRTSNodeForPos(Vector3 pos) {
		Node n = gridTmp.GetNodeForPos(pos, true);
		if (!rtsNodes.ContainsKey(n)) {
			RTSNode rsn = (RTSNode) Instantiate(rtsNodeTemplate, n.GetPos(), Quaternion.identity);
			rsn.gameObject.SetActiveRecursively(true);
			rsn.Start();
			rtsNodes[n] = rsn;
		}
		return(rtsNodes[n]);
	}

	protected int xSize, ySize;

	public GameObject baseCameraPosition;

	public TextAsset gridDefinition;
	public RTSNode rtsNodeTemplate;

	public void Start() {
		// Runs only while no grid exists, so repeated calls from instance or ResetGrid parse just
		// once per reset.
		if (gridTmp == null) {
			GameConfig gc = GameConfig.instance;
			// A grid chosen in GameConfig takes priority; otherwise the gridDefinition asset on
			// this component is used.
			if (gc != null && gc.gridSet.ContainsKey(gc.chosenGrid)) {
				ParseGridDefinition(gc.gridSet[gc.chosenGrid].text);
			} else {
				ParseGridDefinition(gridDefinition.text);
			}

			// This must follow parsing, because the path grid is built from gridTmp.
			pGrid = new PathFindingSupport.PathNodeGrid(gridTmp);
			pFinder = new PathFindingSupport.PathFinder(pGrid);
		}
	}

	private Grid gridTmp;
	public Grid GetGrid() {
		return(gridTmp);
	}

	private PathFindingSupport.PathNodeGrid pGrid;
	private PathFindingSupport.PathFinder pFinder;

	public void UpdatePathing(bool isOpening, Vector3 pos) {
		// Rechecks obstacles on the path node at pos and marks cached paths for invalidation;
		// LateUpdate carries the invalidations out.
		PathFindingSupport.PathNode pNode = pGrid.GetNodeForPos(pos);
		pNode.CheckNodeForObstacles();
		pFinder.InvalidateCache(isOpening, pNode);
	}

	public void LateUpdate() {
		// Carries out the invalidations recorded by UpdatePathing after every Update of the frame
		// has run.
		pFinder.PerformInvalidations();
	}

	public PathFindingSupport.PathFinder GetFinder() {
		return(pFinder);
	}
}
