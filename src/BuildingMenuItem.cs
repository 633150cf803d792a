/*
 * One building menu entry set in the inspector; icons is not serialized and is assigned from
 * namedIconSet at startup.
 */
using UnityEngine;
using System;

[Serializable]
public class BuildingMenuItem {
    public RTSBuilding building;
    public bool isAvailable;
    public String displayName;
    public String shortcutAxis;
    public String namedIconSet;
    private NamedIconSet iconsData;
    public NamedIconSet icons { get { return iconsData; } set { iconsData = value; } }
}
