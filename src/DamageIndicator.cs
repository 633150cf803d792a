/*
 * Tints the renderer's materials by the damage taken, recomputing on Start and on OnDamage or
 * OnContinuousDamage events.
 */
using UnityEngine;

public class DamageIndicator : MonoBehaviour {
	public RTSEntity entity;
	
	public DamageIndicator()
	{
	}
	
	public void Start()
	{
		DoUpdate();
	}
	
	public void OnGameEvent(GameEvent evt)
	{
		if (evt.eventType == "OnDamage" || evt.eventType == "OnContinuousDamage")
			DoUpdate();
	}
	
	public void DoUpdate()
	{
		// Health 25 of a maximum 100 gives 0.75; full health gives 0.
		float ratio = 1f - (entity.GetHealth() / entity.attributes.ValueAsFloat(Attr.Health));
		foreach (Material mat in renderer.materials)
		{
			mat.SetFloat("_Blend", ratio);
		}
	}
}
