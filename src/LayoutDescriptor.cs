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

	// Places the panel on the effective screen by its alignments, keeping `spacing` from the
	// screen edges. The barriers (set by GUIComponentManager's two-pass layout) are the pixels
	// taken by the panels on that side: the top and left ones already include the gap below or
	// beside their panel, the bottom and right ones do not, so spacing is added there. A panel
	// that does not fit between them is shrunk to fit. A stacked panel goes `spacing` below its
	// stack parent; with no parent, StackCenter is placed like Center and StackBottom like Bottom.
	public void UpdateLayoutRect() {
		int left = Mathf.Max(spacing, xBarrierLeft);
		int right = MachineCapabilities.EffectiveWidth - xBarrierRight - spacing;
		int top = Mathf.Max(spacing, yBarrierTop);
		int bottom = MachineCapabilities.EffectiveHeight - yBarrierBottom - spacing;

		int width = Mathf.Min(xSize, right - left);
		int x;
		if (horizontalAlignment == HorizontalAlignment.Left) {
			x = left;
		} else if (horizontalAlignment == HorizontalAlignment.Right) {
			x = right - width;
		} else {
			x = left + (right - left - width) / 2;
		}

		bool stacked = (verticalAlignment == VerticalAlignment.StackCenter || verticalAlignment == VerticalAlignment.StackBottom);
		if (stacked && stackParent != null) {
			// The parent is placed first, so the stack does not depend on the order of the panels.
			stackParent.layoutInfo.UpdateLayoutRect();
			top = (int) stackParent.layoutInfo.LayoutRect.yMax + spacing;
		}

		int height = Mathf.Min(ySize, bottom - top);
		int y;
		if (verticalAlignment == VerticalAlignment.Top || (stacked && stackParent != null)) {
			y = top;
		} else if (verticalAlignment == VerticalAlignment.Bottom || verticalAlignment == VerticalAlignment.StackBottom) {
			y = bottom - height;
		} else {
			y = top + (bottom - top - height) / 2;
		}

		layoutRect = new Rect(x, y, width, height);
	}

}
