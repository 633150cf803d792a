/*
 * Each frame while Ongoing, damages the target by damagePerSecond times frame time, totalling
 * damagePerSecond each second.
 */
using UnityEngine;

public class ContinuousDamageSpell : Spell
{
	public Damage damageType;
	public float damagePerSecond = 1f;
	
	public override void Update() {
		base.Update();
		if (spellState == SpellState.Ongoing) {
			targetEntity.InflictDamage(damageType, damagePerSecond * Time.deltaTime);
		}
	}


}
