/*
 * Holds a float attribute as a base value plus an ordered list of modifiers, and caches the
 * modified result in currentValue. Every change to the base or to the modifier list reruns Update
 * before the registered callbacks are notified, so a callback that reads value already sees the
 * new result.
 */
using System;
using System.Collections.Generic;

public class AttributeInstance
{
	protected float							baseValue;
	protected float							currentValue;
	
	protected List<AttributeModifier>		mods;
	protected List<AttributeCallback>		callbacks;

	public										AttributeInstance() {
		baseValue			= 0.0f;
		currentValue		= 0.0f;
		
		mods				= new List<AttributeModifier>();
		callbacks			= new List<AttributeCallback>();
	}

	public float value {
		get {
			return currentValue;
		}
		// Writing value sets the base, not the cached result, so reading it back returns the base
		// with all modifiers applied.
		set {
			baseValue		= value;
			this.Update();
			
			this.DoCallback(AttributeEvent.Initialized);
		}
	}

	public float unmodifiedValue {
		get {
			return baseValue;
		}
		set {
			baseValue		= value;
			this.Update();
			
			this.DoCallback(AttributeEvent.Initialized);
		}
	}
	
	public void AddModifier(AttributeModifier am) {
		// Adding a modifier that is already in the list does nothing and fires no callback.
		if(!mods.Contains(am)) {
			mods.Add(am);
			
			this.Update();
			this.DoCallback(AttributeEvent.ModifierAdded);
		}
	}
	
	public void RemoveModifier(AttributeModifier am) {
		if(mods.Contains(am)) {
			mods.Remove(am);
			
			this.Update();
			this.DoCallback(AttributeEvent.ModifierRemoved);
		}
	}
	
	public void AddCallback(AttributeCallback ac) {
		if(!callbacks.Contains(ac)) {
			callbacks.Add(ac);
		}
	}
	
	public void RemoveCallback(AttributeCallback ac) {
		if(callbacks.Contains(ac)) {
			callbacks.Remove(ac);
		}
	}
	
	private void DoCallback(AttributeEvent ae) {
		foreach(AttributeCallback ac in callbacks) {
			ac(ae);
		}
	}
	
	private void Update() {
		float val		= baseValue;
		
		// Modifiers apply in insertion order: Absolute replaces everything before it, Percentage
		// multiplies and Additive adds. A base of 10 with Additive 5 then Percentage 2 gives 30,
		// and appending an Absolute 4 makes it 4.
		foreach(AttributeModifier am in mods) {
			switch(am.modificationType) {
				case ModificationType.Absolute:
					val		= am.modificationAmount;
					
					break;
				case ModificationType.Percentage:
					val		*= am.modificationAmount;

					break;		
				case ModificationType.Additive:
					val		+= am.modificationAmount;
	
					break;							
			}
		}
		
		// Any result at or below zero is clamped to 0.
		if(val <= 0.0) {
			val			= 0.0f;
		}
		
		currentValue	= val;
	}
}
