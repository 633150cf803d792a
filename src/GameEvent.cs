using UnityEngine;

/// <summary>
/// Payload of every "OnGameEvent" broadcast. Receivers key on eventType as a string, so an event
/// made from the Event enum carries the member's name ("OnDamage", "OnDeath", ...). Events that
/// change how a unit moves also carry the new MovementState and its rate; every other event leaves
/// the state Undefined, which MovementStateController ignores.
/// </summary>
public class GameEvent {
	public enum Event {
		OnClick,
		OnUpgradeBuilding,
		OnSell,
		OnDeath,
		OnDamage,
		OnContinuousDamage
	}

	public string eventType;
	public MovementState newMovementState = MovementState.Undefined;
	public float movementRate;

	// The source is not kept: no receiver reads it.
	public GameEvent(GameObject source, string eventType) {
		this.eventType = eventType;
	}

	public GameEvent(GameObject source, Event eventType) : this(source, eventType.ToString()) {
	}

	public GameEvent(GameObject source, string eventType, MovementState newMovementState, float movementRate) {
		this.eventType = eventType;
		this.newMovementState = newMovementState;
		this.movementRate = movementRate;
	}

	public GameEvent(GameObject source, Event eventType, MovementState newMovementState, float movementRate)
		: this(source, eventType.ToString(), newMovementState, movementRate) {
	}
}
