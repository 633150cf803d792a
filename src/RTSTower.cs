/*
 * A tower building that adds up frame time and fires once the ShotInterval attribute has elapsed.
 * Candidates come from the TargetSetManager, and the chosen targeting algorithm fills the targets
 * list. It reselects only when the target set's version differs from the one last used, and this
 * is forced every half second and whenever a target drops out. Update damages each target itself
 * unless projectileInflictsDamage is set, and it tells the optional TowerDelegate about each shot.
 * ShowInspector draws stats, the sell and upgrade buttons and the targeting choices, and Upgrade
 * passes the targeting state to the next building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(TargetSetManager))]
public class RTSTower : RTSBuilding
{
	/// <summary>
	/// Read from properties in InitProperties; when true, Update skips its own damage loop.
	/// </summary>
	private bool									projectileInflictsDamage			= false;
	private Damage									damageType;
	/// <summary>
	/// Index into targetingAlgorithms; -1 turns targeting off both in Update and in the inspector.
	/// </summary>
	public int										chosenAlgorithm						= 0;
	public TargetingAlgorithm[]						targetingAlgorithms;
	
	protected List<RTSEntity>						targets								= new List<RTSEntity>();
	/// <summary>
	/// Version of the target set that targets was last computed from. Setting it to -1 forces a
	/// reselection on the next shot, as long as the real version is not -1.
	/// </summary>
	public int										oldPotentialTargetsVersion			= -1;

	private string									prohibitedEnchantmentClass;

	private TowerDelegate							td_cache;

	public bool			lockTargets							= true;
	
	private	TargetSetManager targetSetManager_c	= null;

	private float elapsed							= 0.0f;
	private float retargetElapsed = 0.0f;


	/// <summary>
	/// Searches this object's MonoBehaviours for the first one that is a TowerDelegate and caches
	/// it. While none is found, the search repeats on every access.
	/// </summary>
	public TowerDelegate towerDelegate {
		get {
			if(td_cache == null) {
				foreach(Component c in GetComponents(typeof(MonoBehaviour))) {
					if(c is TowerDelegate) {
						td_cache = (TowerDelegate) c;
						break;
					}
				}
			}
			
			return td_cache;
		}
	}
	
	
	public TargetSetManager targetSetManager {
		get {
			if(targetSetManager_c == null) {
				// Cached after the first successful lookup; the component may sit on this object
				// or on a child.
				targetSetManager_c	= (TargetSetManager) GetComponentInChildren(typeof(TargetSetManager));
			}
			
			return targetSetManager_c;
		}
	}

	public List<RTSEntity> potentialTargets {
		get {
			return targetSetManager.GetTargets();
		}
	}
	
	public int potentialTargetsVersion {
		get {
			return targetSetManager.TargetSetVersion;
		}
	} 
	
	public List<RTSEntity> GetTargets() {
		return targets;
	}
	
	/// <summary>
	/// Both callbacks return empty delegates.
	/// </summary>
	protected TargetingCallback GetAddTargetCallback() {
		return delegate(RTSEntity t) {
		};
	}
	
	protected TargetingCallback GetRemoveTargetCallback() {
		return delegate(RTSEntity t) {
		};
	}
	
	// Use this for initialization
	public override void OnStart() {
		if (towerDelegate != null)
			towerDelegate.Start();
		
		base.OnStart();							 	 							
	}
	
	// Update is called once per frame
	public void Update()
	{
		// don't waste time computing targets etc when no target is selected
		if(chosenAlgorithm == -1) {
			return; 
		}
				
		// elapsed drives firing; retargetElapsed only forces a target reselection every half second, so
		// targets that left range get dropped even if the target set version never changes.
		elapsed			+= Time.deltaTime;
		retargetElapsed += Time.deltaTime;


		if (retargetElapsed >= 0.5f)
		{
			retargetElapsed = 0.0f;
			// Resetting the stored version makes the next shot reselect targets.
			oldPotentialTargetsVersion = -1;
		}
		
		// Targets are recomputed and damaged only when a shot is due, so the targets list stays as
		// it was between shots.
		if(elapsed >= attributes.ValueAsFloat(Attr.ShotInterval)) {
			// An interval below 0.01 is treated as continuous fire, and damage is scaled by frame
			// time. With Damage 10 and a 0.02 s frame, each frame deals 0.2; at a normal interval
			// each shot deals the full 10.
			float hitDamage = attributes.ValueAsFloat(Attr.Damage) * (attributes.ValueAsFloat(Attr.ShotInterval) < 0.01 ? Time.deltaTime : 1);

			// bear in mind that we still need to recompute potential targets because things can go out of range...
			if(potentialTargetsVersion != oldPotentialTargetsVersion) {
				oldPotentialTargetsVersion	= potentialTargetsVersion;
				// The algorithm refills targets in place from the candidate list and is also given
				// the Targets attribute, lockTargets and the prohibited enchantment class.
				targetingAlgorithms[chosenAlgorithm].SelectTargets(this, potentialTargets, targets, damageType, attributes.Value(Attr.Targets), lockTargets, prohibitedEnchantmentClass);
			}
			
			if(!projectileInflictsDamage) {
				for(int i = 0; i < targets.Count; ++i) {
					// Each target is cast to RTSUnit, so the list is expected to hold only units.
					RTSUnit unit = (RTSUnit)targets[i];
					
					if(unit.IsActive()) {
						unit.InflictDamage(damageType, hitDamage, (attributes.ValueAsFloat(Attr.ShotInterval) < 0.01));
					} else {
						// Removing at i and stepping i back keeps the next target from being
						// skipped, and the version reset makes the next shot pick a replacement.
						targets.RemoveAt(i--);
						oldPotentialTargetsVersion	= -1;
					}
				}
			}
			if(towerDelegate != null) {
			  towerDelegate.OnFire();
			}
			// elapsed resets to zero instead of having the interval subtracted, so leftover frame
			// time is dropped.
			elapsed	= 0.0f;
		}
	}
	
	public Damage GetDamageType() {
		return damageType;
	}
	
	protected override void InitProperties() {
		base.InitProperties();
		
		projectileInflictsDamage	= Properties.instance.Get(messageKey + ".projectileInflictsDamage", false);
		// The generic Get parses the stored text as a Damage enum name and defaults to Physical.
		damageType					= Properties.instance.Get(messageKey + ".damageType", Damage.Physical);
		// Without the key, this returns the key string itself.
		prohibitedEnchantmentClass	= Properties.instance.Get(messageKey + ".prohibitedEnchantmentClass");
	}
	
	public override void Upgrade()
	{	
	 	// move current target and targeting algorithm choices to the new building
		if(upgradeBuilding != null) {
			// The cast expects the upgrade building to be an RTSTower.
			RTSTower upgradeTower						= (RTSTower)upgradeBuilding;
			
			upgradeTower.lockTargets					= lockTargets;
			// The same list object is handed over, so both towers share one targets list.
			upgradeTower.targets						= targets;
			upgradeTower.oldPotentialTargetsVersion		= oldPotentialTargetsVersion;
			upgradeTower.chosenAlgorithm				= chosenAlgorithm;
		}
		
		base.Upgrade();
	}
	
	public override void ShowInspector(bool editable) {
		// Stats are shown to the owner or when not editable. In read-only mode the columns are
		// labelled level 1 and level 2, and a cost row is added.
		if((owner == Player.instance.gameObject) || !editable) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(!editable ? "Lvl 1" : "Current", "rightlabel");
			GUILayout.Label(!editable ? "Lvl 2" : "Next", "rightlabel");
			GUILayout.EndHorizontal();
			
			if(!editable) {
				GUILayout.BeginHorizontal();
				GUILayout.Label("Cost:", "leftlabel");
				GUILayout.FlexibleSpace();
				GUILayout.Label(CostLabel(this), "rightlabel");
				GUILayout.Label(CostLabel(upgradeBuilding), "rightlabel");
				GUILayout.EndHorizontal();
			}
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Damage:", "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(DamageLabel(this), "rightlabel");
			GUILayout.Label(DamageLabel((RTSTower)upgradeBuilding), "rightlabel");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Reload (sec.):", "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(ReloadLabel(this), "rightlabel");
			GUILayout.Label(ReloadLabel((RTSTower)upgradeBuilding), "rightlabel");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("# Targets:", "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(TargetsLabel(this), "rightlabel");
			GUILayout.Label(TargetsLabel((RTSTower)upgradeBuilding), "rightlabel");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Range:", "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(RangeLabel(this), "rightlabel");
			GUILayout.Label(RangeLabel((RTSTower)upgradeBuilding), "rightlabel");
			GUILayout.EndHorizontal();
		}

		GUILayout.Label(GetMsg("Description"));
		
		// The sell, upgrade and targeting controls appear only for the owner in editable mode, and
		// each also answers a keyboard key.
		if(editable && (owner == Player.instance.gameObject)) {
			// DRAWS THE SELL BUTTON
			if(GUILayout.Button("[S]ell for " + SellPrice() + "g") || InputHelper.GetButtonDown("s")) {
				// Actions are ignored while meta-paused; otherwise an OnClick game event is
				// broadcast before the action runs.
				if(!PauseState.IsMetaPaused()) {
					this.BroadcastMessage("OnGameEvent", new GameEvent(this.gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
					Sell();
	
					SelectionManager.instance.RemoveFromSelection(this);
				}
			}
			
			if(upgradeBuilding != null) {
				// When gold is short the button is drawn tinted, and a click counts only when
				// canUpgrade holds.
				bool canUpgrade	= (Player.instance.GoldLeft >= upgradeBuilding.attributes.Value(Attr.Cost));
				
				if(!canUpgrade) {
					Color cColor	= GUI.color;
					Color ncColor	= new Color(1.0f, 0.75f, 0.75f, 0.75f);
					
					// The tint pushed here is popped after the button under the same condition, so
					// pushes and pops stay paired.
					Util.GUIPushColor(cColor * ncColor);
				}
				
				if((GUILayout.Button("[U]pgrade for " + upgradeBuilding.attributes.Value(Attr.Cost) + "g") || InputHelper.GetButtonDown("u")) && canUpgrade) {
					if(!PauseState.IsMetaPaused()) {
						this.BroadcastMessage("OnGameEvent", new GameEvent(this.gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
						Upgrade();
					}
				}
			
				if(!canUpgrade) {
					Util.GUIPopColor();
				}
			} else {
				Color cColor	= GUI.color;
				Color ncColor	= new Color(1.0f, 0.75f, 0.75f, 0.75f);
				Util.GUIPushColor(cColor * ncColor);
				
				GUILayout.Button("No More Upgrades!");
				
				Util.GUIPopColor();
			}
			
			if(chosenAlgorithm != -1) {
				GUIContent[] guicontent	= new GUIContent[targetingAlgorithms.Length];
				
				for(int i = 0; i < guicontent.Length; ++i) {
					guicontent[i]		= new GUIContent("[" + (i+1) + "] " + targetingAlgorithms[i].GetMsg("DisplayName"));
				}
				
				GUILayout.Label("Targeting Strategy:");
				int oldChosenAlgorithm	= chosenAlgorithm;
				// A choice can come from the grid or from number keys, where key i+1 picks index
				// i. A number key pressed in the same frame overrides the grid.
				chosenAlgorithm			= GUILayout.SelectionGrid(chosenAlgorithm, guicontent, 1, "selectionbutton");
				
				for(int i = 0; i < guicontent.Length; ++i) {
					if(InputHelper.GetButtonDown((i+1).ToString())) {
						chosenAlgorithm	= i;
					}
				}
				
				// While meta-paused, any change of algorithm is undone.
				if(chosenAlgorithm != oldChosenAlgorithm) {
					if(!PauseState.IsMetaPaused()) {
						this.BroadcastMessage("OnGameEvent", new GameEvent(this.gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
					} else {
						 chosenAlgorithm = oldChosenAlgorithm;
					}
				}
				
				// Target locking is offered only if the chosen algorithm allows it. The 'o' key
				// flips the value it had before this frame's toggle.
				if(targetingAlgorithms[chosenAlgorithm].allowTargetLocking) {
					bool oldLockTargets		= lockTargets;
					lockTargets				= GUILayout.Toggle(lockTargets, GetMsg("LockTargets"));
					if(InputHelper.GetButtonDown("o")) {
						lockTargets			= !oldLockTargets;
					}
					
					if(lockTargets != oldLockTargets) {
						if(!PauseState.IsMetaPaused()) {
							this.BroadcastMessage("OnGameEvent", new GameEvent(this.gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
						} else {
							lockTargets	= oldLockTargets;
						}
					}
				} else {
					GUILayout.Toggle(false, "N/A");
				}
				
				GUILayout.Label(targetingAlgorithms[chosenAlgorithm].GetMsg("Description"));
				
				GUILayout.FlexibleSpace();
			}
		}
	}
	
	public string DamageLabel(RTSTower t) {
		if(t == null) {
			return "N/A";
		} else {
			return "" + t.attributes.Value(Attr.Damage);
		}
	}
	
	public string ReloadLabel(RTSTower t) {
		// Intervals below 0.01 count as continuous fire, so no reload time is shown.
		if((t == null) || (t.attributes.ValueAsFloat(Attr.ShotInterval) < 0.01f)) {
			return "N/A";
		} else {
			return "" + t.attributes.ValueAsFloat(Attr.ShotInterval).ToString("f2");
		}
	}

	public string TargetsLabel(RTSTower t) {
		// A Targets value of 0 is shown as N/A.
		if((t == null) || (t.attributes.Value(Attr.Targets) == 0)) {
			return "N/A";
		} else {
			return "" + t.attributes.Value(Attr.Targets);
		}
	}

	
	public string RangeLabel(RTSTower t) {
		if(t == null) {
			return "N/A";
		} else {
			return "" + t.attributes.ValueAsFloat(Attr.AttackRadius);
		}
	}	
}
