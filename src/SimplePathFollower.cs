/*
 * Moves a unit along paths from a PathFinderService. Update cycles through state 0 (ready to
 * request), 1 (request queued) and 2 (result delivered). In state 0 it maps the target Node and
 * the unit's position to path-finder nodes and queues a request, whose delegate stores the NavPath
 * and sets state 2. A delivered path is used for one DoUpdate step; state 2 then falls back to 0
 * in the same frame, so the next request follows at once. DoUpdate aims at the next path point
 * plus a random offset, slows near a terminal target, broadcasts movement-state changes, and
 * commits a step only onto a walkable cell that is still on the path.
 */
using UnityEngine;

using PathFindingSupport;

public class SimplePathFollower : Navigator {
	public bool debugPathfinding = false;

	public GameObject labelTemplate;

	private Vector3 targetPos;
	private Vector3 prevTargetPos;
	private Vector3 prevStartPos;

	private Vector3 jitter, jitterScale;

	private PathNode startPathNode, targetPathNode;
	private Node oldTargetNode;
	private PathFinder pathFinder;

	private float moveRate, turnRate;
	private bool oldFlagState;

	protected bool targetIsTerminal = false;

	private static bool debugDebug = false;

	protected int state = 0; // 0=waiting, 1=waiting for callback, 2=got callback
	private PathFinderDelegate pfd;
	protected NavPath path;

	public override void OnStart() {
		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".OnStart() begin");
		}
		base.OnStart();
		pathFinder = GridManager.instance.GetFinder();
		// The offset is at most 20% of a cell in x and z, so with 5-unit cells it stays within ±1
		// unit.
		jitterScale = GridManager.grid.GetCellSize() * 0.2f;
		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".OnStart() end");
		}
	}

	public override void SetTarget(Node n, bool jumpToTargetOrientation) {
		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".SetTarget("+n.GetX()+":"+n.GetY()+", "+jumpToTargetOrientation+") begin");
		}
		// Drops the held path and returns to state 0, so the next Update requests a route to the
		// new target.
		ResetState();
		base.SetTarget(n, jumpToTargetOrientation);
		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".SetTarget(...) end");
		}
	}

	public override void ResetState() {
		lock (this) {
			path = null;
			state = 0;
		}
	}

	public PathFinderDelegate GetPathFinderDelegate(Node n) {
		// The delegate is built once and reused for every request, always writing into this
		// follower.
		if (pfd == null) {
			pfd = delegate(NavPath np) {
				lock(this) {
					// A result is accepted while a request is pending or no path is held;
					// otherwise it is logged and dropped.
					if (state == 1 || path == null) {
						path = np;
						state = 2;
					} else {
						Debug.LogWarning(name+": Uh, state has changed out from under us.  Now is: "+state);
					}
				}
			};
		}
		return pfd;
	}
	
	public void Update() {
		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".Update() => state="+state+", unit.IsActive="+unit.IsActive()+" begin");
		}
		if (state > 0) {
			lock (this) {
				if (path != null) {
					DoUpdate(path, Time.deltaTime);
				}
				if (state == 2) {
					state = 0;
				}
			}
		}

		if (state == 0 && unit.IsActive() && !unit.isDummy) {
			Node tNode = GetTarget();
			targetIsTerminal = SlowAtTarget();

			// The target's path node is looked up again only when the target changes.
			if (oldTargetNode == null || oldTargetNode != tNode) {
				if (tNode != null) {
					if (debugPathfinding) {
						Debug.Log(GetInstanceID()+".Update() => oldTargetNode="+oldTargetNode+", tNode="+tNode+"/"+tNode.GetPos()+"");
					}
					targetPos = tNode.GetPos();
					// This should never be null, unless nodes are added *after* pathFinder is created.
					targetPathNode = pathFinder.Grid.GetNodeForPos(targetPos);
					oldTargetNode = tNode;
				}
			}

			// The start node is refreshed only when the unit has moved or has none yet.
			if (prevStartPos != transform.position || startPathNode == null) {
				if (debugPathfinding) {
					Debug.Log(""+GetInstanceID()+".Update() Recording previous start position...");
				}
				prevStartPos = transform.position;
				startPathNode = pathFinder.Grid.GetNodeForPos(prevStartPos);
			}

			// Each frame in state 0 queues a new request, so paths are recomputed continuously as
			// the unit moves; until the unit has a target there is nothing to ask for.
			if (targetPathNode != null) {
				lock (this) {
					path = null;
					state = 1;
				}
				PathFinderService.instance.AddWork(startPathNode.Index, targetPathNode.Index, GetPathFinderDelegate(tNode));
			}
		}

		if (debugPathfinding) {
			Debug.Log(GetInstanceID()+".Update() => targetIsTerminal="+targetIsTerminal+" end");
		}
	}

	public void DoUpdate(NavPath curPath, float timeSinceLastUpdate) {
		bool onLastNode = false;
		// Finds the path point for the position recorded at the last request; if that position is
		// off the path, targetPos keeps its previous value.
		NavPathPoint curNavPoint = curPath.GetPointForPos(prevStartPos);
		if (curNavPoint != null) {
			NavPathPoint nextPoint = curNavPoint.Next;
			if (nextPoint != null) {
				targetPos = nextPoint.Node.MidPnt;
				if (nextPoint.Next == null) {
					onLastNode = true;
				}

				// The random offset is redrawn only when the waypoint changes, so the unit holds
				// one aim point per waypoint.
				if (prevTargetPos != targetPos) {
					jitter = Random.insideUnitSphere;
					jitter.x *= jitterScale.x;
					jitter.y = 0f;
					jitter.z *= jitterScale.z;
					prevTargetPos = targetPos;
				}
			} else {
				// Past the last point, aim at the middle of the target's path node.
				targetPos = targetPathNode.MidPnt;
				onLastNode = true;
			}
			targetPos = targetPos + jitter;
		}
		
		float newMoveRate = unit.attributes.ValueAsFloat(Attr.MovementRate);
		if (debugDebug) {
			newMoveRate = 0;
		}
		float newTurnRate = newMoveRate;
		// Measured from prevStartPos, the position recorded at the last request, with height
		// ignored.
		Vector3 targetOffset = targetPos - prevStartPos;

		targetOffset.y = 0;
		var sqrDist = targetOffset.sqrMagnitude;
		// Slow down when approaching destination
		if (onLastNode && targetIsTerminal) {
			// For testing, this value seems to help "find the center"
			if (sqrDist < 56.25f) {
				// Within 7.5 units the rate scales with the squared distance: at 5 units it is
				// 25/56.25, about 0.44 of full speed, and it falls to 0 at the centre.
				newMoveRate *= sqrDist/56.25f;
			} else if (sqrDist < 25f) {
				newMoveRate = 0f;
				newTurnRate = 0f;
				turnRate = newTurnRate;
			}
		}

		// An event is broadcast only when the rate or the flag state changes.
		if (newMoveRate != moveRate || oldFlagState != unit.HasFlag()) {
			oldFlagState = unit.HasFlag();
			moveRate = newMoveRate;
			// Turn speed is the square root of the move rate: a rate of 9 turns at 3.
			turnRate = Mathf.Sqrt(newTurnRate);
			MovementState newState = (!unit.HasFlag()) ? MovementState.Idle : MovementState.Idle_Carrying;
			float stateRate = moveRate;
			// A rate of 5 or more is running, above 0.01 is walking, and anything lower is idle,
			// sent with a rate of 1.
			if (stateRate >= 5f) {
				newState = (!unit.HasFlag()) ? MovementState.Run : MovementState.Run_Carrying;
			} else if (stateRate > 0.01f) {
				newState = (!unit.HasFlag()) ? MovementState.Walk : MovementState.Walk_Carrying;
			} else {
				stateRate = 1f;
			}
			GameEvent msg = new GameEvent(gameObject, "OnMovementStateChange", newState, stateRate);
			BroadcastMessage("OnGameEvent", msg, SendMessageOptions.DontRequireReceiver);
		}

		// ... turn
		if (turnRate > 0.01f) {
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetOffset, Vector3.up), timeSinceLastUpdate * turnRate);
		}
		// ... move
		Vector3 movement = targetOffset.normalized * timeSinceLastUpdate * moveRate;
		movement.y = 0;
		// A step of length 5 or more (squared length 25 or more) is scaled back to exactly 5
		// units.
		if (movement.sqrMagnitude >= 25f) {
			movement /= movement.magnitude;
			movement *= 5f;
		}

		Vector3 newPos = prevStartPos + movement;
		// The step is kept only if the cell under the new position is walkable and the position
		// still lies on the path; otherwise the unit stays where it is this frame.
		if (GridManager.grid.GetNodeForPos(newPos, false).CanAddActor() && curPath.GetPointForPos(newPos) != null) {
			transform.position = newPos;
			unit.AddToGrid();
		}
	}
}
