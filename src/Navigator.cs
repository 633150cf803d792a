/*
 * Base component that steers a unit toward grid nodes and turns itself off while the game is
 * paused. It keeps the current target and the initial target, and copies both into public Vector2
 * fields for inspection. Start registers a pause callback once and then runs the overridable
 * OnStart, which finds the player, the grid and the unit being steered. Respawn puts the target
 * back to the node given to SetInitialTarget.
 */
using UnityEngine;

public class Navigator : MonoBehaviour {
	
	// Common components or settings
	protected Player				playerObj;
	protected Grid					grid;
	protected GridManager			gridMgr;
	
	protected Node					targetNode;
	protected Node					initialTargetNode;
	
	protected RTSUnit				unit;
	
	public Vector2					debugTargetNode;
	public Vector2					debugInitialTargetNode;
	
	
	// Transform cache
	protected Transform				t_cache = null;
	
	private PauseCallback			pc = null;
	private string					localName = "";
	
	private bool					isStarted = false;
	private bool					isDying = false;
	
	/// <summary>
	/// Looks up the Transform on first use and returns the cached one afterwards.
	/// </summary>
	public Transform transform {
		get {
			if (t_cache == null) {
				t_cache = gameObject.transform;
			}
			
			return t_cache;
		}
	}
	
	/// <summary>
	/// Builds the callback once and returns that same instance on later calls, so the removals in
	/// OnDestroy match the one added in Start. The component is disabled while either the user
	/// pause or the meta pause is on, and a callback whose component is gone unregisters itself.
	/// </summary>
	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback (
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("SimplePathFollower(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
						}
						PauseState.RemovePauseCallback(pc);
						return;
					}
					if (userPauseState == true || metaPauseState == true) {
						enabled = false;
					}
					else {
						enabled = true;
					}
				}
			);
		}
		// Refreshed on every call so the log message uses the object's current name.
		localName = name;
		return pc;	
	}
	
	public virtual void OnStart() {
		// Needs an object tagged "Player" that carries a Player component.
		playerObj = (Player) GameObject.FindWithTag("Player").GetComponent(typeof(Player));
		gridMgr = GridManager.instance;
		grid = GridManager.grid;
		unit = (RTSUnit) gameObject.GetComponent(typeof(RTSUnit));
		if (unit == null) {
			Debug.LogError("Can't have a navigator without a unit to navigate for!");
		}
	}
	
	public void Start() {
		// The guard lets repeated Start calls register the callback and run OnStart only once.
		if (! isStarted) {
			isStarted = true;
			PauseState.AddPauseCallback(GetPauseCallback());
			OnStart();
		}
	}
	
	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}
	
	public void SelfDestruct() {
		if (! isDying) {
			isDying = true;
			OnDestroy();
			Destroy(gameObject);
		}
	}
	
	public virtual bool SlowAtTarget() {
		return false;
	}
	
	public virtual void Respawn() {
		targetNode = initialTargetNode;
		debugTargetNode = GetVec2ForNode(targetNode);
		ResetState();
	}
	
	public virtual void ResetState() {
		
	}
	
	/// <summary>
	/// A null node is shown as (-1, -1) in the debug fields.
	/// </summary>
	protected Vector2 GetVec2ForNode(Node n) {
		if (n != null) {
			return new Vector2(n.GetX(), n.GetY());
		}
		else {
			return new Vector2(-1.0f, -1.0f);
		}
	}
	
	public virtual void SetInitialTarget(Node n, bool jumpToOrientation) {
		// Sets the target first and then records the same node, so a later Respawn returns to it.
		SetTarget(n, jumpToOrientation);
		initialTargetNode = n;
		debugInitialTargetNode = GetVec2ForNode(initialTargetNode);
	}
	
	public virtual void SetTarget(Node n, bool jumpToOrientation) {
		// n must not be null when jumpToOrientation is true, because its position is read.
		if (jumpToOrientation) {
			transform.LookAt(n.GetPos());
		}
		targetNode = n;
		debugTargetNode = GetVec2ForNode(targetNode);
	}
	
	public virtual Node GetTarget() {
		return targetNode;
	}
}
