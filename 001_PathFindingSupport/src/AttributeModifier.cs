using System;

public delegate void AttributeCallback(AttributeEvent ae); 

/// <summary>
/// The values are not consecutive; keep them as they are if they are stored or compared by number.
/// </summary>
public enum AttributeEvent {
	ModifierAdded			= 0,
	ModifierRemoved			= 1,
	
	Initialized				= 4
}

[System.Serializable]
public class AttributeModifier
{	
	// set this when you create the modifier
	public Attr						whichAttribute;
	
	public ModificationType			modificationType;
	public float					modificationAmount;	
}
