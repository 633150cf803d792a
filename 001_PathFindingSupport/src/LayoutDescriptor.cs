using UnityEngine;

[System.Serializable]
public class LayoutDescriptor {

	public int xSize;
	public int ySize;
	public int spacing = 10;		// the amount of spacing to add when stacking GUI behaviors.
	
	public VerticalAlignment verticalAlignment;
	public HorizontalAlignment horizontalAlignment;
	
	protected GUISkin skin;
	protected Rect layoutRect;

	// Let you properly position stacked components and  
	// have them properly percolate up to the top of this guy's parent canvas.
	protected int xBarrierLeft;
	protected int xBarrierRight;
	protected int yBarrierTop;
	protected int yBarrierBottom;
	
	protected GUIBehavior stackParent;
	
	public GUISkin Skin { get { return skin; } set { skin = value; } }
	public Rect LayoutRect { get { return layoutRect; } }

	public void SetBarriers(int xBL, int xBR, int yBT, int yBB) {
		xBarrierLeft = xBL;
		xBarrierRight = xBR;
		yBarrierTop = yBT;
		yBarrierBottom = yBB;
	}
	
	public void SetStackParent(GUIBehavior b) { stackParent = b; }

}
