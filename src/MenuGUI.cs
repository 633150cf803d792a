/*
 * Empty abstract GUIBehavior subtype; other panels hold one and reactivate its object.
 */
using UnityEngine;

public abstract class MenuGUI : GUIBehavior {
}
