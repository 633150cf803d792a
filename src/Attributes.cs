using System;
using System.Collections.Generic;

/// <summary>
/// An entity's attribute set: one AttributeInstance per attribute named when the set is built.
/// An attribute outside the set reads as 0, and modifiers or callbacks for it are ignored, so Has
/// tells an entity without a resistance from one whose resistance is 0.
/// </summary>
public class Attributes
{
	protected Dictionary<Attr, AttributeInstance>			instances;
	protected Dictionary<Attr, List<AttributeCallback>>		callbacks;
	protected bool											isInitialized;

	public Attributes(Attr[] neededAttributes) {
		instances			= new Dictionary<Attr, AttributeInstance>();
		callbacks			= new Dictionary<Attr, List<AttributeCallback>>();

		// A name listed twice gets a single instance.
		foreach(Attr a in neededAttributes) {
			if(!instances.ContainsKey(a)) {
				AttributeInstance ai	= new AttributeInstance();
				ai.AddCallback(GetRelay(a));

				instances[a]	= ai;
				callbacks[a]	= new List<AttributeCallback>();
			}
		}
	}

	// The instance reports its own events (Initialized, ModifierAdded, ModifierRemoved); they are
	// handed on to the callbacks registered here for that attribute.
	private AttributeCallback GetRelay(Attr a) {
		return delegate(AttributeEvent ae) {
			this.DoCallback(a, ae);
		};
	}

	public bool Has(Attr a) {
		return instances.ContainsKey(a);
	}

	// Sets the base value; the modifiers are applied on top of it. Callbacks get Initialized; once
	// the entity has started (Init), a changed value is also Boosted, so values kept against it
	// (current health) are capped to it, e.g. a wave's startingHealth set after Spawner starts a unit.
	public void Initialize(Attr a, float value) {
		if(instances.ContainsKey(a)) {
			float before					= instances[a].value;
			instances[a].unmodifiedValue	= value;
			if(isInitialized) {
				BoostIfChanged(a, before);
			}
		}
	}

	// Called once the entity has registered its callbacks (RTSEntity.Start): every callback is told
	// the value it now stands at. Values and modifiers are not changed.
	public void Init() {
		isInitialized	= true;
		foreach(Attr a in instances.Keys) {
			this.DoCallback(a, AttributeEvent.Initialized);
		}
	}

	// The modified value.
	public float ValueAsFloat(Attr a) {
		if(!instances.ContainsKey(a)) {
			return 0.0f;
		}
		return instances[a].value;
	}

	// Truncated toward zero, as health is (RTSEntity.GetHealth): 9.9 gives 9.
	public int Value(Attr a) {
		return (int)ValueAsFloat(a);
	}

	// The value before modifiers.
	public float BaseAsFloat(Attr a) {
		if(!instances.ContainsKey(a)) {
			return 0.0f;
		}
		return instances[a].unmodifiedValue;
	}

	public int Base(Attr a) {
		return (int)BaseAsFloat(a);
	}

	public void AddCallback(Attr a, AttributeCallback callback) {
		if(callbacks.ContainsKey(a) && !callbacks[a].Contains(callback)) {
			callbacks[a].Add(callback);
		}
	}

	// The callbacks get ModifierAdded, then Boosted if the modified value changed.
	public void AddModifier(AttributeModifier modifier) {
		Attr a	= modifier.whichAttribute;
		if(instances.ContainsKey(a)) {
			float before	= instances[a].value;
			instances[a].AddModifier(modifier);
			BoostIfChanged(a, before);
		}
	}

	// The callbacks get ModifierRemoved, then Boosted if the modified value changed.
	public void RemoveModifier(AttributeModifier modifier) {
		Attr a	= modifier.whichAttribute;
		if(instances.ContainsKey(a)) {
			float before	= instances[a].value;
			instances[a].RemoveModifier(modifier);
			BoostIfChanged(a, before);
		}
	}

	// The callbacks get Boosted if the modified value moved away from before.
	private void BoostIfChanged(Attr a, float before) {
		if(instances[a].value != before) {
			this.DoCallback(a, AttributeEvent.Boosted);
		}
	}

	private void DoCallback(Attr a, AttributeEvent ae) {
		foreach(AttributeCallback ac in callbacks[a]) {
			ac(ae);
		}
	}
}
