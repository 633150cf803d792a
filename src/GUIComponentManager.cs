using UnityEngine;
using System.Collections.Generic;

/// <summary>
///   The GUIComponentManager allows the developer to rapidly adjust
///   layout settings for fullscreen / leftout / left-in GUI interfaces.
///   
///   It's associated game object took:
///    - a skin
///    - a window color
///    - an optimization enabler flag (additional layout math needed)
///    - a list of other components to be disabled when this one is enabled (saves a camera)
///   
///   The GUIComponentManager also takes care of sorting and enabling GUIBehaviors
///   for easy deployment of layout-sensitive GUIs.
/// </summary>
 
public class GUIComponentManager : MonoBehaviour {
   	public Color windowColor;
	public GUISkin skin;
	public GUIComponentManager[] exclusions;
	
	// adds 5 extra method calls... for screens that do alignment crossing calculations...
	// some GUIControllers require this.
	public bool doTwoPassLayouting = false;
	
    protected List<GUIBehavior> components;
    protected GUIBehavior[,] grid; // for optimized two-pass layouting.
    protected bool isDirty = false; // if true, sorting necessary before layout or paint.

    protected void InitComponents() {
		if(components == null) {
			components = new List<GUIBehavior>();
			grid = new GUIBehavior[5,3];
		}
    }

	public void RegisterGUI(GUIBehavior g) {
		InitComponents();
		if(!components.Contains(g)) {
			components.Add(g);
			SetDirty();
		}
	}
	
	public void UnregisterGUI(GUIBehavior g) {
		InitComponents();
		if(components.Contains(g)) {
			components.Remove(g);
			SetDirty();
		}
	}
	
   	public void SetDirty() {
		isDirty = true;
	}
	
	public void UpdateLayouts() {
		if(isDirty) {

			InitComponents();
			
			// perform optimized two-pass layout?
			if(doTwoPassLayouting) {
				// INITIAL PASS -- PLACE THINGS IN THE GRID.
				grid = new GUIBehavior[5,3];
				foreach(GUIBehavior b in components) {
					b.layoutInfo.UpdateLayoutRect();
					grid[(int)b.layoutInfo.verticalAlignment, (int)b.layoutInfo.horizontalAlignment] = b;
				}

				// SECONDARY PASS - Calculate barriers for stacking components 
				// c.f. the top score appearing neatly under the title, under the instruments, etc.
				// works up to 9 tile GUIs.
				// will not work on alignment crossing (i.e. top-left / top-right). 
				foreach(GUIBehavior b in components) {
					int xBarrierLeft = 0;
					int xBarrierRight = 0;
					int yBarrierTop = 0;
					int yBarrierBottom = 0;
					
					if(b.layoutInfo.verticalAlignment == VerticalAlignment.Center) {
						GUIBehavior above = grid[(int)VerticalAlignment.Top, (int)b.layoutInfo.horizontalAlignment];
						if(above != null) 
							yBarrierTop = (int)((above.layoutInfo.LayoutRect.yMax + above.layoutInfo.LayoutRect.yMin));
				
						GUIBehavior below = grid[(int)VerticalAlignment.Bottom, (int)b.layoutInfo.horizontalAlignment];
							below = below != null ? below : grid[(int)VerticalAlignment.StackBottom, (int)b.layoutInfo.horizontalAlignment]; // for "three way center" screens (cradle)
						if(below != null)
							yBarrierBottom = (int)(MachineCapabilities.EffectiveHeight-below.layoutInfo.LayoutRect.yMin);
					}
					else if(b.layoutInfo.verticalAlignment == VerticalAlignment.StackCenter) {
						b.layoutInfo.SetStackParent(grid[(int)VerticalAlignment.Top, (int)b.layoutInfo.horizontalAlignment]);
					}
					else if(b.layoutInfo.verticalAlignment == VerticalAlignment.StackBottom) {
						b.layoutInfo.SetStackParent(grid[(int)VerticalAlignment.StackCenter, (int)b.layoutInfo.horizontalAlignment]);
					}
					
					if(b.layoutInfo.horizontalAlignment == HorizontalAlignment.Center) {
						GUIBehavior left = grid[(int)b.layoutInfo.verticalAlignment, (int)HorizontalAlignment.Left];
						if(left != null)
							xBarrierLeft = (int)(left.layoutInfo.LayoutRect.xMax + left.layoutInfo.LayoutRect.xMin);

						GUIBehavior right = grid[(int)b.layoutInfo.verticalAlignment, (int)HorizontalAlignment.Right];
						if(right != null)
							xBarrierRight = (int)(MachineCapabilities.EffectiveWidth-right.layoutInfo.LayoutRect.xMin);
					}
					
					// and now, if you're listening, you can do something useful with all this tasty barrier calculation stuff.
					b.layoutInfo.SetBarriers(xBarrierLeft, xBarrierRight, yBarrierTop, yBarrierBottom);
					

				}
			}
		
			// FINAL PASS -- CALCULATE LAYOUT RECTS
			foreach(GUIBehavior b in components) {
				b.layoutInfo.UpdateLayoutRect();
			}

			isDirty = false;
		}
	}
	
	protected void PreRenderSetup() {
		GUI.skin = this.skin;
        UpdateLayouts();
	}

    // happens only just as scene is loaded (and then follows regular game object disabling/
    // enabling rules)
    void OnEnable() {
        // disable other GUIComponents (i.e. Camera cost saving)
		foreach(GUIComponentManager gck in exclusions) {
			if(gck.gameObject.active) {
				gck.gameObject.SetActiveRecursively(false);
			}
		}
    }

    void OnGUI() {
		if(!gameObject.active) { 
		// this is checked because OnGUI is run when the GameObject is .active == false, but enabled == true
		// the true is an inheritance thing.			
			return;
		}
		// grab a flag that stays the same thru all the GUI behaviors being laid out
		bool isMouseDown = (Event.current.type == EventType.MouseDown);
		
        PreRenderSetup();
        
        int i = 0;
        if(components != null)
        while(i < components.Count) {
            GUIBehavior g = components[i++];
			
			GUI.color = windowColor*g.multiplyColor;
			
			g.OnSubGUI();

			// Consume clicks that fall inside the current behavior's boundaries, if that behavior
			// is interested in consuming clicks, so that behaviors in other panels
			// don't also respond to the same click.
			if((isMouseDown) && (g.enabled) && (g.consumeClicks)) {
				if(g.layoutInfo.LayoutRect.Contains(Event.current.mousePosition)) {
			 		Event.current.Use();
				}
			}

        }
    }

}
