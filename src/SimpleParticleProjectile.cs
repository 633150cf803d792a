using UnityEngine;


/// <summary>
/// Keeps the object alive after impact until its emitters' remaining particles have faded.
/// </summary>
public class SimpleParticleProjectile : Projectile
{
	private bool	hasImpacted					= false;
	private Component[] emitters;
	
	public override void OnFizzle()
	{
		this.ChangeEmitState(false);
		this.hasImpacted			= true;
		base.OnFizzle();
	}   
	
	public override void OnStart()
	{				
		// Gathered once at start; emitters added later are not switched on or off.
		emitters = this.gameObject.GetComponentsInChildren(typeof(ParticleEmitter));
		this.hasImpacted			= false;
		this.ChangeEmitState(true);
 	}
	
	public override void OnDestroy()
	{
		this.ChangeEmitState(false);
		base.OnDestroy();
	}
	
	public override void OnImpact()
	{
		this.hasImpacted			= true;
		this.ChangeEmitState(false);
		this.DoShotLanded();
	}
	
	private void ChangeEmitState(bool newState) {
		foreach(ParticleEmitter pe in emitters) {
			pe.emit = newState;
		}
	}
	
	// Note: we CAN'T call the superclass Update()
	public override void Update() {
		if(this.hasImpacted) {
			bool anyAlive		= false;

			foreach(ParticleEmitter pe in emitters) {
				// anyAlive is true here while some emitter still has live particles; destruction
				// happens only once every emitter reports zero.
				anyAlive		= (pe.particleCount > 0);
				
				if(anyAlive) {
					break;
				}
			}
			
			if(!anyAlive) {
				this.SelfDestruct();
			}
		} else {
			base.Update();
		}
	}
}
