/*
 * Declares the game's shared enums, delegates and interfaces. None of them holds logic, so stats,
 * targeting, spells, GUI layout, debugging and pathfinding code all work from the same values.
 * Most enums number their members implicitly from zero, while Attr, TargetType and
 * PreconfiguredAttributeSets set some numbers explicitly, so the integer value of a member matters
 * wherever it is stored, masked or used as an index. Each delegate reports one kind of event in a
 * single call: an attribute change, a grid cell opening or closing, a pause state change or a
 * finished path request. The using directive at the top brings the pathfinding namespace, which
 * declares the NavPath that PathFinderDelegate reports, into scope for the whole file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using C5;

using PathFindingSupport;

/**
 * COMPONENTS:
 * optional enum BEComponent
 * defines all BE components
 *
 * TargetType
 * Simple flags used to support/discriminate different types of targets and/or 
 * attack types that are potentially maskable 
 */

/** 
 * \brief Delegate used to define general Targeting callbacks.
 * Takes in an RTSEntity responsible for the fireup of the Callback and returns nothing
 */
public delegate void TargetingCallback(RTSEntity target);

/** 
 * \brief Smooth step function for Lerpers, if enforcing linear behavior is not appropriate
 */
public enum LerpMethod {
    /// <summary>
    /// The members only name an easing curve and no interpolation is computed here; the values run
    /// 0 to 3 in the order listed, so an unassigned field is Lerp.
    /// </summary>
    Lerp, //!< Regular linear interpolation between values
    SmoothStep, //!< Slow start and end, mid-speed progression
    Hermite, //!< Inverse of SmoothStep, resulting in slow mid-section and quick start and end
    Sinerp //!< Start slowly, then progressively speeding up until the end
};

/** 
 * \brief Specifies which BE method calls would be allowed.
 */
public enum Capability {
    /** Allowed */    Allowed, //!< Given BE Method call is allowed
    /** Discouraged */    Discouraged, //!< Given BE Method would function, but might potentially introduce some logical anomalies or wrong behavior
    /** NotAllowed */    NotAllowed //!< The given Method is not-supported
};

/** 
 * TowerDelegate
 * Strictly private callback interface for components delegated by parent tower
 */
public interface TowerDelegate {
    /** Callback making it possible for parent Tower to specify entities that need custom start()
     * every time they are activated by their parent
     */
    void Start ();
    /** 
     * The callback that gets executed any time there is a Lighting salvo from the Tower.
     * The entity should decide as to it's visibility, invince, preprocessing, etc.
     */
    void OnFire ();
}

/** 
 * \brief BEComponent
 * Enumeration of all the methods that the BE can call on the entities
 */
public enum BEComponent {
    /** Arrow1 */    Arrow1, 
    /** Arrow2 */    Arrow2, 
    /** Arrow3 */    Arrow3, 
    /** Arrow4 */    Arrow4, 
    /** Arrow5 */    Arrow5, 
    /** Fire1 */    Fire1, 
    /** Fire2 */    Fire2, 
    /** Fire3 */    Fire3, 
    /** Fire4 */    Fire4, 
    /** Fire5 */    Fire5, 
    /** Ice1 */     Ice1, 
    /** Ice2 */    Ice2, 
    /** Ice3 */    Ice3, 
    /** Ice4 */    Ice4, 
    /** Ice5 */    Ice5, 
    /** Lightning1 */    Lightning1, 
    /** Lightning2 */    Lightning2, 
    /** Lightning3 */    Lightning3, 
    /** Lightning4 */    Lightning4, 
    /** Lightning5 */    Lightning5, 
    /** Radiation1 */    Radiation1, 
    /** Radiation2 */    Radiation2, 
    /** Radiation3 */    Radiation3, 
    /** Radiation4 */    Radiation4, 
    /** Radiation5 */    Radiation5, 
    /** Wall */    Wall, 
    /** Fog */    Fog, 
    /** Bait */    Bait, 
    /** Weaken */    Weaken, 
    /** Teleport */    Teleport, 
    /** NotApplicable (i.e. this tower has no BE component */    NotApplicable 
}

/**
 * \brief Ordering must be consistent with the values in the Attr enum
 * Constants used by the stats system
 */
[Serializable]
public enum Attr {
    /// <summary>
    /// Health through ManaCost take the implicit values 0 to 11, and Damage then jumps to 20, so 12
    /// to 19 belong to no member and casting one of those numbers yields an unnamed Attr.
    /// </summary>
    Health,
    Mana,
    HealthRegenRate,
    ManaRegenRate,
    Inventory,
    Gold,
	MovementRate,
	AttackRadius,
	SplashRadius,
    Points,
    Cost,
    ManaCost,

    // offensive only
    Damage = 20,
    /// <summary>
    /// Each explicit number starts or continues a block: Damage 20 to NeighborDamage 23,
    /// resistances 30 to 34, InitialLives 40 and InitialGold 41, then 50 and 51. A table indexed by
    /// the integer value would need MaxValueSentinel + 1 = 52 slots to reach every member, most of
    /// them unused.
    /// </summary>
    Targets = 21,
	ShotInterval = 22,
    NeighborDamage = 23,

    // protections
    ResistPhysical = 30,
    /// <summary>
    /// The resistances follow the order of the Damage enum, Physical 0 to Radioactive 4, so
    /// ResistPhysical plus a damage value lands on the matching resistance; for Hot, 30 + 2 = 32 =
    /// ResistHot. Reordering either enum breaks that correspondence.
    /// </summary>
    ResistCold = 31, 
    ResistHot = 32,
    ResistElectric = 33,
    ResistRadiation = 34,

    // keep at the end
    InitialLives = 40,
    /// <summary>
    /// Attr is Serializable and an enum is stored as its number, so changing an explicit value or
    /// inserting a member among the implicitly numbered ones at the top changes what previously
    /// saved values refer to.
    /// </summary>
    InitialGold = 41,
    CustomSellFactor = 50,
    /// <summary>
    /// MaxValueSentinel is the largest value, one above CustomSellFactor, and lies past every real
    /// attribute.
    /// </summary>
    MaxValueSentinel = 51
}

/**
 * \brief Attribute events signifying the state change in the property fieldsof the AttributeInstance class
 */
public enum AttributeEvent { 
    /// <summary>
    /// Initialized is 0, so an AttributeEvent left at its default reads as Initialized.
    /// </summary>
    Initialized, //!< Attribute is initialized to the base value for the corresponding field
    ModifierAdded, //!< New modifier has been added to the list of this Attribute's modifiers and recalculation is imminent
    ModifierRemoved, //!< A modifier has been removed from the list of this Attribute's modifiers and recalculating is imminent
    Boosted, //!< The value has changed after initialization (a modifier, or a new base value once started), so values kept against it (current health) are capped to it
}

/**
 * \brief 
 * Specialized callback used by the Attributes class to report Attribute state information
 */
public delegate void AttributeCallback (AttributeEvent ae);

/**
 * \brief Basic types of values managed by the Attribute system
 */
public enum ModificationType {
    /// <summary>
    /// Absolute is 0 and therefore the kind that any ModificationType field holds when it is not
    /// set.
    /// </summary>
    Absolute, //!< Regular numerical value of an attribute, needs no processing
    Percentage, //!< Percentage-based value, make sense if the base values are absolute
    Additive, //!< Like absolute, but specific to attributes that are accumulated, e.g. gold
}

/**
 * \brief Damage types
 */
public enum Damage {
    /// <summary>
    /// Values run from Physical 0 to Radioactive 4, in the same order as the resistance attributes
    /// 30 to 34 in Attr.
    /// </summary>
    Physical,
    Cold, 
    Hot, 
    Electric,
    Radioactive
}

/**
 * \brief List of Counters that can be queried from Journal class
 */
public enum Counter {
    /// <summary>
    /// Counters take the implicit values 0 to 12 in declaration order, from ShotFired 0 to
    /// TargetingIterations 12, so adding a member in the middle renumbers everything after it. The
    /// three shot counters share one line but are separate members.
    /// </summary>
    ShotFired, ShotLanded, ShotMissed,

    /// <summary>
    /// The path counters are numbered 3 to 7. Each tick total is a member of its own, separate from
    /// the plain counts beside it.
    /// </summary>
    PathRequested,
    PathReturnedFromCache,
    PathCalculated,
    PathfindingTicks,
    PathConstructionTicks,

    /// <summary>
    /// The SimpleNav counters take 8 to 10, and the targeting counters take 11 and 12.
    /// </summary>
    SimpleNavIterations,
    SimpleNavTicks,
    SimpleNavCorrectMovements,

    TargetingTicks,
    TargetingIterations,
}

/**
 * \brief Kinds of data entries reported by the game
 */
public enum DataType {
    /// <summary>
    /// Event is 0 and the default, and Error is the last value, 3.
    /// </summary>
    Event,
    StateChange,
    Info,
    Error
}

/**
 * \brief Specialized interface used for communicating general values 
 * from attributes (e.g health, mana) to GUI controls 
 */
public interface Caster {
    /// <summary>
    /// Implementers expose the remaining mana as a read-only integer and take a spend request as an
    /// int. The interface sets no rule for spending more than ManaLeft, so each implementer decides
    /// that case.
    /// </summary>
    int ManaLeft {get;}
    void SpendMana (int mana);
}

/**
 * \brief Callback type used by the preferences system in GameConfig
 */
public delegate void PreferencesCallback (object val);

/**
 * Interfaces for target abstractions to support GPoints as first-class citizens of the targeting world
 * Emulated multiple inheritance via interfaces
 */
public interface Target {
    /// <summary>
    /// IsValid takes no entity, while IsValidFor checks against a given RTSEntity and can be told
    /// to ignore distance, so validity can be asked both in general and for one entity. The
    /// read-only position lets anything with a place in the world act as a target.
    /// </summary>
    bool IsValid();
    bool IsValidFor(RTSEntity e, bool ignoreDistance);
    Vector3 position {get;}
}

/**
 * \brief Possible types of targets - sum of these provides a mask for filtering
 */
public enum TargetType {
    /// <summary>
    /// Values are powers of two except Ambient, which is 0. A mask such as Unit | Node is 1 + 4 =
    /// 5, and mask &amp; Ambient is always 0, so no bit test can pick out Ambient. The enum has no
    /// Flags attribute, so a combined value prints as a number rather than as names.
    /// </summary>
    Ambient = 0, //!< Trees, rocks, etc
    Unit = 1, //!< Any movable character in the game
    Building = 1 << 1, //!< Any non-movable character
    Node = 1 << 2 //!< Any node in the graph
}

/**
 * \brief Directions used for cell and other grid extents measurments
 */
public enum Direction {
    /// <summary>
    /// Up is 0, Down 1, Left 2 and Right 3.
    /// </summary>
    Up, //!< Relative to current position
    Down,
    Left,
    Right
};

/**
 * \brief BGUI alignment support
 */
[Serializable]
public enum VerticalAlignment {
    /// <summary>
    /// Unity stores a serialized enum as its number, so inserting a member before StackBottom
    /// changes the meaning of stored values. Top is 0 and the default.
    /// </summary>
    Top,
    Center,
    Bottom,
    StackCenter, //!< This is for stacking onto the element with alignment set to the VerticalAlignment.Top
    StackBottom,
}


/**
 * \brief Horizontal alignment constants
 * HorizontalAlignment is used in conjunction with the VerticalAlignment in order to formulate control's initial position
 */
[Serializable]
public enum HorizontalAlignment {
    /// <summary>
    /// Left is 0, Center 1 and Right 2. Like VerticalAlignment it is stored by number, so
    /// reordering it changes saved layouts.
    /// </summary>
    Left,
    Center,
    Right
}

/**
 * \brief Specialized event grid callback that tracks grid cell state changes
 */
public delegate void GridCallback (bool isOpening, Vector3 pos);

/**
* \brief Type of callback that is told the user and meta pause states whenever either is set
*/
public delegate void PauseCallback (bool userPauseState, bool metaPauseState);

/**
 * \brief Type of callback to deal with asynchronous calls made for the path finding service
 */
public delegate void PathFinderDelegate (NavPath np);

/** 
 * \brief Specialized movement state enums
 * Abstracts animation and other fun things away from logic
 */
[Serializable]
public enum MovementState {
    /// <summary>
    /// Undefined is 0, so a new MovementState field starts as Undefined rather than Idle. The
    /// carrying states are separate members, not a flag combined with Idle, Walk and Run.
    /// </summary>
    Undefined,
    Idle,
    Walk,
    Run,
    Attack,
    Death,
    Idle_Carrying,
    Walk_Carrying,
    Run_Carrying
};

/**
 * \brief Enchantment classes
 */
public enum Property {
    /// <summary>
    /// Property members take the implicit values 0 to 13, from Level 0 to Version 13. The blank
    /// lines group them but do not change the numbering.
    /// </summary>
    Level, //!< Whether the defined enchantment is S/M/L/XL
    DamageType, //!< Applicable damage type (e.g. Physical, Cold, Hot, Electric, Radiation)
    ProjectileInflictsDamage, //!< Whether a projectile graphic effect (e.“Lethal projectiles” enchantment) is generated
    LockTargets, //!< Whether to stay-locked on targets once acquired (vs. be constantly moving to re-aquire new targets as they enter/exit the attack range)
    ProhibitedEnchantmentClass, //!< Some enchantments are immutable hence, this enchantment will de-activate them
    Colors, //!< Enchantment colors
    ThrobSpeed, //!< Time interval between two sucessive light on/off cycles
    IsDummy, //!< Whether the projectile is a defensive item and hence should be inmune to enemies

    IsScorable, //!< Whether a user should get points for successfully killing the enemy
    IsImmortal, //!< A point of weakness for Lightning - it'll convert any non-immortal into an immortal for the duration specified in the Enchantment
    IsFlag, //!< We need some special code for handling flags, but don't want to hardcode into game logic

    IconSet, //!< Towers might have different looks depending on the Age/underlying world state / conditionals
    /// <summary>
    /// This member is a key of Property and is distinct from the WaterType enum below that holds
    /// Day and Night. Outside this enum, WaterType alone names that enum type.
    /// </summary>
    WaterType, //!< Day/Night

    /// <summary>
    /// Version keeps its value 13 only while no member is added before it.
    /// </summary>
    Version // for back-compat checks
}

/**
 * \brief Water appearance variants
 */
public enum WaterType {
    /// <summary>
    /// Day is 0 and the default.
    /// </summary>
    Day,
    Night
}

/**
 * \brief Operating System enumeration class
 */
public enum OS {
    /// <summary>
    /// Windows is 0 and Mac is 1; no other platform has a member.
    /// </summary>
    Windows, Mac
}

/**
 * \brief 
 * Lifecycle state of the Spell components
 */
public enum SpellState {
    /// <summary>
    /// NA is 0, so a SpellState that has never been assigned reads as the invalid state rather than
    /// Casting.
    /// </summary>
    NA, //!< Invalid state (error?)
    Casting, //!< Spell is in the process of being cast (i.e. the user is still dragging it around)
    Ongoing, //!< Spell is ongoing (i.e. it is stationary, releases the effects over the extent of its lifetime
    Post, //!< The effect wears off (if temporary) or reaches equilibrium (if continuous), but the spell is still around
    Fizzle, //!< Spell has Failed to cast (e.g. invalid point) - it'll pop shortly
    Done //!< Terminal state - just before execution
}

/**
 * \brief Preconfigured attribute sets for various 
 * spell, tower, enemy and damage-potential entities
 */
[Serializable]
public enum PreconfiguredAttributeSets {
    /// <summary>
    /// Custom is pinned to -1, so the presets number from 0: Player 0, Enemy 1, EnemyMage 2,
    /// DefensiveBuilding 3, OffensiveBuilding 4, Projectile 5, Spell 6. A field of this type left
    /// at its default is therefore Player, not Custom, and because the enum is Serializable these
    /// numbers are what gets stored.
    /// </summary>
    Custom = -1,//!< Attributes are stored on a per-entity basis and not specified by a *.attr file
    Player, //!< Keep the values for the player's building in controls/controls.attr
    Enemy, //!< (Generic) Enemy attributes, still specified by path in the controls/controls.attr file
    EnemyMage, //!< Attribute set for the mage character that emits projectiles
    DefensiveBuilding, //!< Defensive player building that projects projectiles, e.g. Tower1/potion (can't be attacked or targeted by enemies or diminished, healed)
    OffensiveBuilding, //!< Operative player building that emits and damages other targets - e.g. henge or dynamite/land-mines
    Projectile, //!< Operative attributes for a specific projectile based on it's tower (NOT Gold reward for killing, experience, point value, etc)
    Spell //!< Attributes of affecting a part of a map, usualy include one or more projectiles hitting at the same time
}

/**
 * \brief Various cursor modes in preview - greyed-out, valid, and invalid 
 */
public enum SpellCursorMode {
    /// <summary>
    /// Disabled is 0 and the default, so a cursor mode that is never set reads as Disabled.
    /// </summary>
    Disabled, //!< Plain old-yellow color to indicate spell cannot be cast (e.g. not enough mana)
    Neutral, //!< Spell can be cast anywhere
    Good, //!< Spell can be cast (positional restrictions satisfied)
    Bad //!< Spell can't be cast
}

/**
 * \brief Environment in which the game runs, w.r.t. chromeffects and web platorm sdk
 */
public enum Environment {
    /// <summary>
    /// Standalone is 0 and the default, and Embedded is 1.
    /// </summary>
    Standalone,
    Embedded
}
