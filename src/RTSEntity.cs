/*
 * Provides the base behaviour for game entities: health, mana, an inventory, enchantments, damage
 * resistances and a pause hook. Start initializes attributes once, registers a pause callback and
 * runs OnStart, which records the spawn point and calls Respawn. Damage lowers health until
 * SetAlive(false) runs OnDeath and drops the inventory. SelfDestruct broadcasts OnDestroy, which
 * removes the pause callback, and then destroys the object. Static helpers build the GUI labels
 * used by inspectors.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class RTSEntity : AttributedBehaviour, Caster {
    protected int level;
    public string messageKey;
    protected Vector3 spawnPoint;

    /// <summary>
    /// Set by the first SelfDestruct call so that repeated or mutually recursive calls do nothing.
    /// </summary>
    private bool isDying;

    public abstract void ShowInspector(bool editable);
    private bool isStarted;

    public TransientLabel goldLabelTemplate;
    public TransientLabel resistLabelTemplate;

    // equipment and Inventory
    public GameObject owner;
    public GameObject targetingNode;

    /// <summary>
    /// Kept in step with enchantmentClasses by AddEnchantment and RemoveEnchantment, just as
    /// inventory is with inventoryClasses. The class lists let a class be checked without scanning
    /// the objects.
    /// </summary>
    protected List<Spell> enchantments = new List<Spell>();
    protected List<string> enchantmentClasses = new List<string>();
    public List<InventoryItem> inventory = new List<InventoryItem>();
    public List<string> inventoryClasses = new List<string>();
    public bool isImmortal;

    public string[] blockedEnchantmentClasses;
    public string[] blockedInventoryClasses;

    protected float currentHealth;
    protected float currentMana;
    protected bool isAlive;
    protected bool hasFlag;
    public bool skipPauseCallback;

    public string[] blockedAttributeModifierClasses;

    public BEComponent componentId = BEComponent.NotApplicable;
    public bool isScorable = true;

    private PauseCallback pc;
    private string localName = "";
    /// <summary>
    /// The enchantment whose description DisplayEnchantments shows after its button was clicked.
    /// </summary>
    private Spell detailsFor;

    /// <summary>
    /// Falls back to this entity's own object when no separate targeting node is set.
    /// </summary>
    public GameObject GetTargetingNode() {
        if (targetingNode==null) {
            return gameObject;
        } else {
            return targetingNode;
        }
    }

    public virtual void OnSelected() {
        gameObject.SendMessage("ActivateSelectron",SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnUnselected() {
        gameObject.SendMessage("DeactivateSelectron",SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnDeath() {
        BroadcastMessage("OnGameEvent",
                         new GameEvent(gameObject, GameEvent.Event.OnDeath, MovementState.Death, 1.0f),
                         SendMessageOptions.DontRequireReceiver);
        // Runs from the end, so indices stay valid if an abort takes the spell out of this list.
        // Only live spells aimed at this entity are aborted.
        for(int i = enchantments.Count-1; i >= 0; i--) {
            if (enchantments[i].State != SpellState.Fizzle && enchantments[i].Target == this) {
                enchantments[i].Abort();
            }
        }

        int gold = attributes.Value(Attr.Gold);
        // Only scorable entities that carry a positive Gold value credit a kill and spawn a
        // "+gold" label.
        if (gold > 0 && isScorable) {
            Player.instance.AddKill(attributes.Value(Attr.Points), attributes.Value(Attr.Gold));
            TransientLabel tl =
                (TransientLabel)
                Instantiate(goldLabelTemplate, GetTargetingNode().transform.position, Quaternion.identity);
            tl.text = "+" + attributes.Value(Attr.Gold);
        }
    }

    public int ManaLeft {
        get {
            return (int)currentMana;
        }
    }

    public void SpendMana(int mana) {
        currentMana -= mana;
        // ManaLeft truncates toward zero, so only a result of -1 or below is reset to 0.
        if (ManaLeft < 0) {
            currentMana = 0;
        }
    }

    public Vector3 GetSpawnPoint() {
        return spawnPoint;
    }

    /// ////////////////////////
    #region Inventory Management, Enchantment Management

    // testing if I can add i... CanAddItem should test
    // to see if we have that kind of item in the list... return false if so...
    // also checks inventory size.
    public virtual bool CanAddItem(InventoryItem i) {
        // Free slots come from the Inventory attribute. Only one item per exclusion class is
        // allowed, and classes in blockedInventoryClasses are refused.
        bool can = (inventory.Count < attributes.Value(Attr.Inventory));
        if (can) {
            can = !inventoryClasses.Contains(i.ExclusionClass);
        }
        if (can) {
            foreach(string c in blockedInventoryClasses) {
                if (i.ExclusionClass == c) {
                    can = false;
                    break;
                }
            }
        }
        return can;
    }

    // determines if dmgType does no damage to this entity.
    public bool IsImmuneTo(Damage dmgType) {
        // Damage types not in the switch fall back to physical resistance.
        Attr attr = Attr.ResistPhysical;
        switch (dmgType) {
        case Damage.Physical:
            attr = Attr.ResistPhysical;
            break;
        case Damage.Hot:
            attr = Attr.ResistHot;
            break;
        case Damage.Cold:
            attr = Attr.ResistCold;
            break;
        case Damage.Electric:
            attr = Attr.ResistElectric;
            break;
        case Damage.Radioactive:
            attr = Attr.ResistRadiation;
            break;
        }
        // Immunity means a resistance of about 1, that is full damage reduction in InflictDamage.
        return Mathf.Approximately(1f,attributes.ValueAsFloat(attr));
    }

    // determines if dmgType does reduced damage to this entity.
    public bool IsResistantTo(Damage dmgType) {
        Attr attr = Attr.ResistPhysical;
        switch (dmgType) {
        case Damage.Physical:
            attr = Attr.ResistPhysical;
            break;
        case Damage.Hot:
            attr = Attr.ResistHot;
            break;
        case Damage.Cold:
            attr = Attr.ResistCold;
            break;
        case Damage.Electric:
            attr = Attr.ResistElectric;
            break;
        case Damage.Radioactive:
            attr = Attr.ResistRadiation;
            break;
        }
        // Any resistance of 0.01 or more counts as resistant.
        return attributes.ValueAsFloat(attr) >= 0.01f;
    }

    public bool HasFlag() { // Shortcut for turret logic
        return hasFlag;
    }

    public void AddInventoryItem(InventoryItem i) {
        inventory.Add(i);
        inventoryClasses.Add(i.ExclusionClass);
        i.OnAddToInventory();
        // Item properties are assumed to hold a boolean IsFlag entry.
        if ((bool)i.properties[Property.IsFlag]) {
            hasFlag = true;
        }
    }

    public void RemoveInventoryItem(InventoryItem i) {
        inventory.Remove(i);
        inventoryClasses.Remove(i.ExclusionClass);
        i.OnRemoveFromInventory();
        if ((bool)i.properties[Property.IsFlag]) {
            // Removing any flag item clears hasFlag, even if another flag item stays in the
            // inventory.
            hasFlag = false;
        }
    }

    public virtual bool CanEnchant(Spell s) {
        // Refuses a spell that is already present, any spell of an exclusion class already
        // present, and classes in blockedEnchantmentClasses.
        bool can = !enchantments.Contains(s) && !enchantmentClasses.Contains(s.ExclusionClass);
        if (can) {
            foreach (string c in blockedEnchantmentClasses) {
                if (s.ExclusionClass == c) {
                    can = false;
                    break;
                }
            }
        }
        return can;
    }

    public bool IsEnchantedByClass(string c) {
        return enchantmentClasses.Contains(c);
    }

    public void AddEnchantment(Spell s) {
        enchantments.Add(s);
        enchantmentClasses.Add(s.ExclusionClass);
    }

    public void RemoveEnchantment(Spell s) {
        enchantments.Remove(s);
        enchantmentClasses.Remove(s.ExclusionClass);
    }

    #endregion
    /// ////////////////////////

    public int GetHealth() {
        return (int)(currentHealth);
    }

    public bool IsAlive() {
        return isAlive;
    }

    // different from alive, all dead troops are inactive, but not all inactive are dead
    public virtual bool IsActive() {
        return isAlive;
    }

    public void SetAlive(bool ia) {
        // Acts only on a change of state, and only dying has side effects. Selection is dropped
        // and OnDeath runs before the inventory is emptied.
        if (isAlive != ia) {
            isAlive = ia;
            if (!isAlive) {
                SelectionManager.instance.RemoveFromSelection(this);
                OnDeath();
                // Items are taken out from the end, detached from this transform and told to die
                // themselves.
                for (var i = inventory.Count-1; i >= 0; i--) {
                    InventoryItem current = inventory[i];
                    inventory.Remove(current); // SetAlive is sent when the tower dies, but the object is still alive...
                    // have to remove the tower from the target list manually...
                    current.transform.parent = null;
                    current.OnDeath();
                }
            }
        }
    }

    #region OnDestroy and SelfDestruct
    public virtual void OnDestroy() {
        if (!skipPauseCallback) {
            PauseState.RemovePauseCallback(GetPauseCallback());
        }
    }

    public void SelfDestruct() {
        if (!isDying) {
            isDying = true;
            // Reactivates the object first so that the OnDestroy broadcast reaches hidden entities
            // too, such as inactive upgrade levels.
            gameObject.SetActiveRecursively(true);
            BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
            SetAlive(false);
            Destroy(gameObject);
        }
    }
    #endregion

    #region Override logic
    protected override void InitProperties() {
        base.InitProperties();

        attributes.AddCallback(Attr.Health, delegate(AttributeEvent ae) {
            // Health is capped only when the attribute is boosted. Its starting value is set
            // directly below.
            if (ae == AttributeEvent.Boosted) { // cap so don't go over max, except at initialization.
                int max = attributes.Value(Attr.Health);
                if (currentHealth > max) {
                    currentHealth = max;
                }
            }
        });

        attributes.AddCallback(Attr.Mana, delegate(AttributeEvent ae) {
            // Mana is capped on every attribute event.
            int max = attributes.Value(Attr.Mana);
            if (max < currentMana) {
                currentMana = max;
            }
        });

        if (collider is SphereCollider) {
            // These both track the lossyscale for a rigidbody, total speed = localscale * lossyscale (i think...)
            // Should work just great with uniform scale, but god help us if someone drops these...
            AttributeCallback acb = delegate(AttributeEvent e) { 
                float maxAmount;//tracking the biggest scale setting.
                Vector3 scale = this.transform.localScale;
                // The collider radius is in local space, so the world attack radius is divided by
                // the largest local scale axis. For example, an AttackRadius of 6 with a scale of
                // (2,2,2) gives a radius of 3.
                maxAmount = Mathf.Max(scale.x, Mathf.Max(this.transform.localScale.y, this.transform.localScale.z));
                ((SphereCollider)collider).radius = attributes.ValueAsFloat(Attr.AttackRadius) / maxAmount;
            };
            attributes.AddCallback(Attr.AttackRadius, acb);
            // Applies the radius once now, since the callback only fires on later changes.
            acb(AttributeEvent.Initialized);
        }
        // Both pools start full at the attribute's current maximum.
        currentMana = attributes.Value(Attr.Mana);
        currentHealth = attributes.Value(Attr.Health);
        // The level is read from the "<messageKey>.level" property and defaults to 1.
        level = Properties.instance.Get(messageKey + ".level", 1);
    }

    // starts the transferring from being a template to actual in-game object
    public void Start() {
        // Guarded so that an explicit call, such as the one in
        // RTSBuilding.InstantiateFromTemplate, followed by Unity's own Start, initializes only
        // once.
        if (!isStarted) {
            isStarted = true;
            attributes.Init();
            if (!skipPauseCallback) {
                PauseState.AddPauseCallback(GetPauseCallback());
            }
            OnStart();
        }
    }

    // override this (not Start() itself), but be sure to call base.OnStart() FIRST.
    // otherwise meta-initializations that have to happen before NOT your code will be squashed.
    public virtual void OnStart() {
        // Respawn returns the entity to wherever it stood when it started.
        spawnPoint = transform.position;
        Respawn();
    }

    public virtual void Respawn() {
        isAlive = true;
        transform.position = GetSpawnPoint();
    }

    #endregion

    #region Free functions
    // handy function for GUI label custom layout
    public static string CostLabel(RTSEntity t) {
        if (t == null) { // check for obsolete prefabs
            return Messages.instance.Get("NA", new string[0]);
        }
        else {
            return t.attributes.Value(Attr.Cost).ToString();
        }
    }

    // Shows effective value plus delta from baseline
    public static string AttributeLabel(float eff, float baseVal) {
        float diff = eff - baseVal;
        string addl = "";
        if (Mathf.Abs(diff) > 0.01) {
            // Shows the difference from the baseline only when it is more than 0.01. For example,
            // eff 12.5 with base 10 gives "12.5 [+2.5]".
            addl = " [" + (diff>0 ? "+" : "") + diff.ToString("f1") + "]";
        }
        return eff.ToString("f1") + addl;
    }

    // ints version
    public static string AttributeLabel(int eff, int baseVal) {
        int diff = eff - baseVal;
        string addl = "";
        if (Mathf.Abs(diff) > 0) {
            // A negative difference already carries its minus sign. For example, eff 8 with base
            // 10 gives "8 -2", and equal values give just "8".
            addl = " " + (diff<=0 ? "" : "+") + diff.ToString("d0");
        }
        return eff.ToString("d0") + addl;
    }

    // handy function for GUI resistance display
    public static void ShowResistances(Attributes attributes) {
        // Physical resistance only decides whether the block appears; four resistances are drawn.
        if (attributes.Has(Attr.ResistPhysical) ||
            attributes.Has(Attr.ResistCold) ||
            attributes.Has(Attr.ResistHot) ||
            attributes.Has(Attr.ResistElectric) ||
            attributes.Has(Attr.ResistRadiation)) {
            GUILayout.Label("Resistances:");
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            ResistanceLabel(Attr.ResistCold, attributes);
            GUILayout.FlexibleSpace();
            ResistanceLabel(Attr.ResistHot, attributes);
            GUILayout.FlexibleSpace();
            ResistanceLabel(Attr.ResistElectric, attributes);
            GUILayout.FlexibleSpace();
            ResistanceLabel(Attr.ResistRadiation, attributes);
            GUILayout.EndHorizontal();
        }
    }

    public static void ResistanceLabel(Attr a, Attributes attributes) {
        Color prev = Util.CustomStyle("rightlabel").normal.textColor;
        Color c = prev; // kind of probably won't ever use it, but it is...
        float value = 0f;
        switch (a) {
        case Attr.ResistCold:
            value = attributes.ValueAsFloat(Attr.ResistCold);
            c = Color.blue;
            break;
        case Attr.ResistHot:
            value = attributes.ValueAsFloat(Attr.ResistHot);
            c = Color.red;
            break;
        case Attr.ResistElectric:
            value = attributes.ValueAsFloat(Attr.ResistElectric);
            c = Color.white;
            break;
        case Attr.ResistRadiation:
            value = attributes.ValueAsFloat(Attr.ResistRadiation);
            c = Color.yellow;
            break;
        }
        // A fraction is shown as a whole percentage, so 0.25 becomes "25%".
        GUIContent gContent = Util.GUIContent((value * 100f).ToString("f0") + "%");
        Rect rect = GUILayoutUtility.GetRect(gContent, "rightlabel");
        // The shared "rightlabel" style is recoloured only for this draw and then restored, so
        // other labels keep their colour.
        Util.CustomStyle("rightlabel").normal.textColor = c;
        GUI.Button(rect, gContent, "rightlabel");
        Util.CustomStyle("rightlabel").normal.textColor = prev;
    }

    public static string LevelAwareLabel(AttributedBehaviour ab) {
        string s = ab.GetMsg("DisplayName");
        if (ab.properties.ContainsKey(Property.Level) &&
            (int)ab.properties[Property.Level] > 0) {
            // A level of 0 or a missing level leaves just the display name.
            s += " (Lvl." + (int)ab.properties[Property.Level] + ")";
        }
        return s;
    }
    #endregion

    #region Pausing
    protected PauseCallback GetPauseCallback() {
        if (pc == null) {
            // The delegate is created once and cached, so adding and removing it refer to the same
            // instance. The component is disabled while either the user pause or the meta pause is
            // on.
            pc = delegate (bool userPauseState, bool metaPauseState ) {
                if (this == null || gameObject == null) { // if this occurs, it means that one of the destroys is not sending OnDestroy messages.  bad monkey.
                    if (Application.isEditor) {
                        Debug.Log("RTSEntity(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
                    }
                    // An entity that is already gone unregisters itself instead of touching its
                    // own enabled flag.
                    PauseState.RemovePauseCallback(pc);
                    return;
                }
                if (userPauseState || metaPauseState) {
                    enabled = false;
                }
                else {
                    enabled = true;
                }
            };
        }
        // Kept for the diagnostic message, since the object's name may be unreadable by the time
        // the callback fires.
        localName = name;
        return pc;
    }
    #endregion

    #region Combat functions
    public void InflictDamage(Damage dmgType, float damageAmount, bool isContinuous = true) {
        float damageFactor = 1.0f;
        switch (dmgType) {
        case Damage.Physical:
            // Each resistance reduces damage proportionally. For example, 20 cold damage against a
            // cold resistance of 0.25 deals 15, and a missing resistance deals the full amount.
            damageFactor = attributes.Has(Attr.ResistPhysical) ? 1f - attributes.ValueAsFloat(Attr.ResistPhysical) : 1f;
            break;
        case Damage.Cold:
            damageFactor = attributes.Has(Attr.ResistCold) ? 1f - attributes.ValueAsFloat(Attr.ResistCold) : 1f;
            break;
        case Damage.Hot:
            damageFactor = attributes.Has(Attr.ResistHot) ? 1f - attributes.ValueAsFloat(Attr.ResistHot) : 1f;
            break;
        case Damage.Electric:
            damageFactor = attributes.Has(Attr.ResistElectric) ? 1f - attributes.ValueAsFloat(Attr.ResistElectric) : 1f;
            break;
        case Damage.Radioactive:
            damageFactor = attributes.Has(Attr.ResistRadiation) ? 1f - attributes.ValueAsFloat(Attr.ResistRadiation) : 1f;
            break;
        }
        float damage = damageFactor*damageAmount;

        currentHealth -= damage;
        // Death is triggered once health truncates below 1, and only for a living entity.
        // Otherwise the hit is reported as a discrete or continuous damage event.
        if (GetHealth()<1 && isAlive) {
            SetAlive(false);
        }
        else if (!isContinuous) {
            BroadcastMessage("OnGameEvent",
                             new GameEvent(gameObject, GameEvent.Event.OnDamage),
                             SendMessageOptions.DontRequireReceiver);
        }
        else  if (isContinuous) {
            BroadcastMessage("OnGameEvent",
                             new GameEvent(gameObject, GameEvent.Event.OnContinuousDamage),
                             SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion

    private int numNeighbors = -1;
    private float timeOfLastCalc = -1f;
    // computes number of active neighbors
    public int GetNumNeighbors() {
        // The count is cached per frame: a new Time.time clears it, and the first call in that
        // frame recomputes it.
        if (Time.time != timeOfLastCalc) {
            numNeighbors = -1;
            timeOfLastCalc = Time.time;
        }
        if (numNeighbors == -1) {
            numNeighbors = 0;
            GameObject[] entities = GameObject.FindGameObjectsWithTag("Units");
            foreach (GameObject entity in entities) {
                if (entity != gameObject) {
                    // 225 is 15 squared, so this counts other "Units"-tagged objects within 15
                    // world units.
                    if ((entity.transform.position - transform.position).sqrMagnitude <= 225) {
                        numNeighbors++;
                    }
                }
            }
        }
        return numNeighbors;
    }

    protected virtual void DisplayEnchantments() {
        if (enchantments.Count > 0) {
            GUILayout.Label(GetMsg("Enchantments"));
            foreach (Spell s in enchantments) {
                if (GUILayout.Button(Util.GUIContent(LevelAwareLabel(s)))) {
                    BroadcastMessage("OnGameEvent",
                                     new GameEvent(gameObject, GameEvent.Event.OnClick),
                                     SendMessageOptions.DontRequireReceiver);
                    // The clicked enchantment stays selected across frames, so its description
                    // keeps showing below the list.
                    detailsFor = s;
                }
            }
            if (detailsFor != null) {
                GUILayout.Label(detailsFor.GetMsg("Description"));
            }
        }
    }
}
