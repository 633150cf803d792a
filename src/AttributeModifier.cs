using System;

[System.Serializable]
public class AttributeModifier
{	
	// set this when you create the modifier
	public Attr						whichAttribute;
	
	public ModificationType			modificationType;
	public float					modificationAmount;	
}
