/*
 * Builds, on first use, the Attributes object a game object carries and seeds its values from the
 * shared property table. Attribute names come from a fixed row of preconfigs picked by
 * attributeSetToUse, or from the attributeSet array when Custom is chosen. The attributes getter
 * parses those names into Attr values, creates the Attributes object and clears
 * hasLoadedProperties. InitProperties then reads each value once from Properties.instance under
 * propertiesKey.
 */
using C5;

using System;

using UnityEngine;

public class AttributeManager : MonoBehaviour {
    public PreconfiguredAttributeSets attributeSetToUse = PreconfiguredAttributeSets.Custom;
    public string[] attributeSet;
    public string propertiesKey;
    /// <summary>
    /// True once InitProperties has seeded s_attributes; the getter clears it whenever it builds a
    /// new Attributes object, so that object is seeded too.
    /// </summary>
    protected bool hasLoadedProperties;

    protected Attributes s_attributes;
    public Attributes attributes {
        get {
            if (s_attributes == null) {
                string[] neededAttributeNames = GetNeededAttributeNames();
                Attr[] neededAttributes = new Attr[neededAttributeNames.Length];

                for (int i = 0; i < neededAttributeNames.Length; ++i) {
                    try {
                        // Case is ignored, so "damage" matches Damage; a name matching no Attr
                        // throws, is logged below, and the loop moves on to the next name.
                        neededAttributes[i] = (Attr) Enum.Parse(
                            typeof (Attr),
                            neededAttributeNames[i],
                            true // ignore case.
                        );
                    } catch {
                        Debug.LogError(name + ": Error parsing '" + neededAttributeNames[i] + "' as an attribute name!");
                    }
                }

                s_attributes = new Attributes(neededAttributes);

                hasLoadedProperties = false;
            }
            // Runs on every access, but the hasLoadedProperties guard lets it read values only
            // once per Attributes object.
            InitProperties();
            return s_attributes;
        }
    }

    private void InitProperties() {
        if (!hasLoadedProperties) {
            hasLoadedProperties = true;
            string[] neededAttributeNames = GetNeededAttributeNames();
            foreach (string attrName in neededAttributeNames) {
                // Looks up "propertiesKey.Name" first, then the bare name, then 0. For example,
                // key "Tower" and name "Damage" tries "Tower.Damage", then "Damage". A name that
                // fails to parse was logged by the getter and is skipped here.
                Attr attr;
                try {
                    attr = (Attr) Enum.Parse(typeof (Attr), attrName, true);
                } catch {
                    continue;
                }
                s_attributes.Initialize(
                    attr,
                    Properties.instance.Get(
                        propertiesKey + "." + attrName,
                        Properties.instance.Get(attrName, 0.0f)
                    )
                );
            }
        }
    }

    private string[] GetNeededAttributeNames() {
        string[] neededAttributeNames;
        if (attributeSetToUse != PreconfiguredAttributeSets.Custom) {
            // The enum's integer value is the row index, so the rows must stay in the enum's
            // order; Custom never reaches this lookup.
            neededAttributeNames = preconfigs[ (int) attributeSetToUse ];
        } else {
            neededAttributeNames = attributeSet;
        }
        return neededAttributeNames;
    }

    // keep in sync with PreconfiguredAttributeSets
    private static string[][] preconfigs = new string [][] {
        new string[] {"Mana", "ManaRegenRate", "InitialLives", "InitialGold"}, // Player
        new string[] {"Health", "MovementRate", "Inventory", "Gold", "ResistPhysical", "ResistCold", "ResistHot", "ResistElectric", "ResistRadiation", "Points"}, // Creep
        new string[] {"Health", "Mana", "ManaRegenRate", "Inventory", "MovementRate", "Gold", "ResistPhysical", "ResistCold", "ResistHot", "ResistElectric", "ResistRadiation", "Points"}, // MobileUnit
        new string[] {"Health", "Cost", "ResistPhysical", "ResistCold", "ResistHot", "ResistElectric", "ResistRadiation", "CustomSellFactor"}, // Building
        new string[] {"Health", "Mana", "ManaRegenRate", "Gold", "AttackRadius", "Damage", "Targets", "ShotInterval", "Cost", "CustomSellFactor"}, // Tower
        new string[] {"MovementRate"}, // Projectile
        new string[] {"AttackRadius", "ManaCost", "Damage", "NeighborDamage"}, // Spell
    };
}
