/*
 * Covers the whole map in fog, and a static flag lets only one fog run at a time. Casting centres
 * a huge trigger box above the grid manager. Update fades the render fog density in during casting
 * and out during the post phase. OnCast, OnCastEnd and OnPostEnd then set the density to zero,
 * full, and off in turn. Units passing through the box are enchanted when they accept it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FogSpell : Spell {

	/// <summary>
	/// Static, so it is shared by every FogSpell and would outlive a scene load if OnLevelWasLoaded
	/// did not clear it.
	/// </summary>
	private static bool isFogCasting = false;

	protected List<RTSEntity> potentialTargets;
	private Color newFogColor;
	private float newFogDensity;

	public override void OnLevelWasLoaded() {
		isFogCasting = false;
	}

	public override void OnStart () {
		isFogCasting = false;
		base.OnStart();
		newFogColor = Properties.instance.Get(messageKey + ".color", new Color(0.3f, 0.3f, 0.3f, 0.1f));
		newFogDensity = Properties.instance.Get(messageKey + ".fogDensity", 1.0f);
	}

	public override void Cast(RTSEntity t) {
		// Fog takes no target, so a non-null target or an already running fog makes the cast
		// fizzle.
		if (t == null && !isFogCasting) {
			GameObject go = GridManager.instance.gameObject;

			transform.localScale = new Vector3(1000, 60, 1000);
			transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 15, go.transform.position.z);
			
			transform.parent = go.transform;
			State = SpellState.Casting;
		} else {
			State = SpellState.Fizzle;
		}
	}

	public override bool IsClearToCast {
		get {
			return !isFogCasting;
		}
	}

	public override void Update() {
		base.Update ();
		switch (spellState) {
		case SpellState.Casting:
			// Gotta lerpify, yo.
			RenderSettings.fogDensity = newFogDensity * (elapsedTime / GetCastingDuration());
			break;
		case SpellState.Post:
			RenderSettings.fogDensity = newFogDensity * (1 - (elapsedTime / GetPostDuration()));
			break;
		}
	}

	public override void OnCast() {
		isFogCasting = true;
		RenderSettings.fog = true;
		RenderSettings.fogColor = newFogColor;
		RenderSettings.fogDensity = 0;
		base.OnCast();
	}

	public override void OnCastEnd() {
		RenderSettings.fogDensity = newFogDensity;
		base.OnCastEnd();
	}
	
	public override void OnPostEnd() {
		isFogCasting = false;
		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0;
		base.OnPostEnd();
	}

	/// <summary>
	/// Ends the fog as the base Abort does, then lifts it as the end of its post phase does.
	/// </summary>
	public override void Abort () {
		isFogCasting = false;
		base.Abort();
		OnPostEnd();
	}

	private void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "Units") {
			// Only units whose CanEnchant accepts this spell are enchanted; OnTriggerStay repeats
			// the same check every physics step while a unit stays inside.
			if (((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity))).CanEnchant(this)) {
				AddEnchantment((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity)));
			} else {
				Debug.LogWarning(c.gameObject.name + " rejected fog!");
			}
		}
	}

	private void OnTriggerStay(Collider c) {
		if (c.gameObject.tag == "Units") {
			if (((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity))).CanEnchant(this)) {
				AddEnchantment((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity)));
			}
		}
	}


}
