using UnityEngine;
using System.Collections.Generic;

public class BasicProjectileTower : MonoBehaviour, TowerDelegate {
	
	// Test Prefabs
	public Projectile projectileTemplate;
	
	// Inspector Reference nodes.
	public GameObject launchPoint;
	
	// Local cache for programmatic use.
	private RTSTower tower;
		
	// Use this for initialization
	public void Start () {
		if (tower == null) tower = (RTSTower) gameObject.GetComponent(typeof(RTSTower));
	}
	
	/// A vestigal implementation of the initial design pattern, a function inheritted through TowerDelegate.
	public void OnFire () {
		
		// Run instantiate spell off of tower.target list.
		List<RTSEntity> targets = tower.GetTargets();
		// The fire event is sent only when there is at least one target; with none, nothing is
		// spawned either.
		if ( targets.Count > 0 )
		{
			BroadcastMessage( "OnGameEvent", new GameEvent( gameObject, "OnFire" ), SendMessageOptions.DontRequireReceiver );
		}
		
		// Instatiate a prefab at the targeted enemy.

		Vector3 pos = launchPoint.transform.position;
		Quaternion rot = launchPoint.transform.rotation;
		foreach( RTSEntity target in targets )
		{
			Projectile projectileInstance = (Projectile)Instantiate( projectileTemplate, pos, rot );
			 
			// Start is called at once so FireAt finds the projectile initialized in the same
			// frame.
			projectileInstance.Start();
			// One projectile per target, each carrying the tower's current damage value and type.
			projectileInstance.FireAt( target, tower.attributes.Value( Attr.Damage ), tower.GetDamageType() );
		}
	}
	
}
