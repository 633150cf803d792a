using UnityEngine;
using System.Collections.Generic;

/// The base class for spells.
public class Spell : AttributedBehaviour {

    public string messageKey;
	public BEComponent componentId = BEComponent.NotApplicable;

    private string exclusionClass;

    private float castingDuration = 2f;
    public PoolableParticleSystem castingEffect;
    public PoolableParticleSystem ongoingEffect;
    public PoolableParticleSystem postEffect;
    public PoolableParticleSystem fizzleEffect;
    private int level;
    private float ongoingDuration;
    private float postDuration;
    private float fizzleDuration;

    /// The active effect instances, keyed by the template they were created from.
    private Dictionary<PoolableParticleSystem, PoolableParticleSystem> effectInstances = new Dictionary<PoolableParticleSystem, PoolableParticleSystem>();

    private bool canCastAgainstLiving = true;
    private bool canCastAgainstDead = false;
    private bool canCastAgainstActive = true;
    private bool canCastAgainstInactive = false;

    private bool canTargetUnits = true;
    private bool canTargetBuildings = false;
    private bool canTargetNodes = false;

    private AttributeModifier[] attributeModifiers;
    

    /// This instance's current state.
    protected SpellState spellState;
    /// The entity the spell is cast on.
    protected RTSEntity targetEntity;
    /// Time (in seconds) elapsed since the previous state transition.
    protected float elapsedTime;
    /// The list of all entities currently affected by the spell.
    protected List<RTSEntity> targets = new List<RTSEntity>( 128 );

    /// Whether or not Start() has been called.
    private bool isStarted = false;

    /// The instance's local name.
    private string localName = "";
    /// A pointer to the (possibly existing) pause callback.
    private PauseCallback pc;

    /// Whether or not this instance is in the process of self-destructing.
    private bool isDying = false;

    /// A virtual function invoked when the game state goes from one level to another.
    /// This function will only be called on actual Spell instances, not on
    /// children instances;  This function forwards calls to children instances.
    public virtual void OnLevelWasLoaded() { }

    /// A virtual function invoked when this instance is initialized.
    public virtual void OnStart() { }

    /// A virtual function invoked when a spell begins to fizzle.
    public virtual void OnFizzle() { }

    /// A virtual function invoked when the spell’s fizzle state is exited.
    /// This function can perform any kind of cleanup.
    public virtual void OnFizzleEnd() { }

    /// A virtual function invoked when casting begins.
    public virtual void OnCast() { }

    /// A virtual function invoked when casting ends and the spell goes on (not when it fizzles).
    /// This function can perform any kind of cleanup.
    public virtual void OnCastEnd() { }

    /// A virtual function invoked when a spell begins its ongoing state.
    public virtual void OnOngoing() { }

    /// A virtual function invoked when the spell’s ongoing state is exited.
    /// This function can perform any kind of cleanup.
    public virtual void OnOngoingEnd() { }

    /// A virtual function invoked when the spell beings its post cast state
    public virtual void OnPost() { }

    /// A virtual function invoked when the spell’s post cast state is exited.
    /// This function can perform any kind of cleanup.
    public virtual void OnPostEnd() { }

    /// Attempts to create a Spell instance by copying the passed in template,
    /// returning a reference to the new instance, or actualy null if it could not be created.
    public static Spell CastFromTemplate( Caster c, Spell template, RTSEntity t, bool ignoreMana )
    {
        // Verify that the caster has enough mana to initiate a new spell.
        if ( c.ManaLeft >= template.attributes.Value( Attr.ManaCost ) || ignoreMana )
        {
            // Verify that this instance would be willing to cast against the
            // target.  This means satisfying any testing conditions, and
            // ensuring that the instance is compatible with its target.
            if ( template.IsClearToCast && template.IsTargetValid( t ) )
            {
                // If the mana checks out, subtract the cost from the caster.
                if ( !ignoreMana ) c.SpendMana( template.attributes.Value( Attr.ManaCost ) );

                // Create a new instance of the spell template.
                Spell spellInstance = (Spell)Instantiate( template, Vector3.zero, Quaternion.identity );
				// The copy is activated before Start so its components run even if the template
				// was stored inactive.
				spellInstance.gameObject.SetActiveRecursively( true );
                // The instance needs to initialize itself.
                spellInstance.Start();

                // At this point, the new instance would begin its spell cast.
                // cast!
                spellInstance.Cast( t );

                // By here the instance has already cast, so it may be in Casting or, if the target
                // failed in Cast, in Fizzle.
                return spellInstance;
            }
        }
        // Null means no mana was spent and nothing was created: either mana was short or the
        // template refused the target.
        return null;
    }
	
	public float GetCastingDuration() { return castingDuration; }
	public float GetOngoingDuration() { return ongoingDuration; }
	public float GetPostDuration() { return postDuration; }
	public float GetFizzleDuration() { return fizzleDuration; }

    public virtual void Start()
    {
        // Ensure that only one call of Start passes the test if statement.
        // Regular Start calls are guaranteed to complete fully.
        // Calls made as a result of instantiation continue through the context
        // of their caller.
        if ( !isStarted )
        {
            // Set first so a second Start, once Unity calls it after the explicit call from
            // CastFromTemplate, skips all loading and registration.
            isStarted = true;
            exclusionClass = Properties.instance.Get( messageKey + ".exclusionClass" );

            // Durations default to zero, so an unconfigured stage ends on the first Update that
            // reaches it.
            castingDuration = Properties.instance.Get( messageKey + ".castingDuration", 0.0f );
            ongoingDuration = Properties.instance.Get( messageKey + ".ongoingDuration", 0.0f );
            postDuration = Properties.instance.Get( messageKey + ".postDuration", 0.0f );
            fizzleDuration = Properties.instance.Get( messageKey + ".fizzleDuration", 0.0f );

            // Only the combinations that set living or dead, and active or inactive, make sense;
            // if both flags of a pair are false, IsTargetStillValid logs an error and skips that
            // check.
            canCastAgainstLiving = Properties.instance.Get( messageKey + ".canCastAgainstLiving", true );
            canCastAgainstDead = Properties.instance.Get( messageKey + ".canCastAgainstDead", false );
            canCastAgainstActive = Properties.instance.Get( messageKey + ".canCastAgainstActive", true );
            canCastAgainstInactive = Properties.instance.Get( messageKey + ".canCastAgainstInactive", false );

            canTargetUnits = Properties.instance.Get( messageKey + ".canTargetUnits", true );
            canTargetBuildings = Properties.instance.Get( messageKey + ".canTargetBuildings", false );
            canTargetNodes = Properties.instance.Get( messageKey + ".canTargetNodes", false );

			// The count key sets how many indexed modifier entries are read; zero leaves an empty
			// array, so the spell changes no attributes.
			int numAttrMods = Properties.instance.Get( messageKey + ".attributeModifiers", 0 );
			attributeModifiers = new AttributeModifier[numAttrMods];
			for ( int i = 0; i < numAttrMods; i++ )
			{
				attributeModifiers[i] = new AttributeModifier();
				attributeModifiers[i].whichAttribute = Properties.instance.Get<Attr>( messageKey + ".attributeModifiers[" + i + "].whichAttribute", Attr.Health );
				attributeModifiers[i].modificationType = Properties.instance.Get<ModificationType>( messageKey + ".attributeModifiers[" + i + "].modificationType", ModificationType.Percentage );
				// The defaults make an unconfigured entry a Percentage change on Health by 1.0.
				attributeModifiers[i].modificationAmount = Properties.instance.Get( messageKey + ".attributeModifiers[" + i + "].modificationAmount", 1.0f );
			}

			SilenceEffects();
            // Registered once per instance; OnDestroy removes the same cached delegate, so
            // GetPauseCallback must keep returning that object.
            PauseState.AddPauseCallback( GetPauseCallback() );
			
			// Runs before OnStart, so derived setup sees the component already reported.
			BalanceEngine.PlayerHasSelected( componentId );
            OnStart();
        }
    }

    protected PauseCallback GetPauseCallback()
    {
        // The delegate is created only once so that removing it later matches the one that was
        // added.
        if ( pc == null ) pc = new PauseCallback(
            delegate ( bool userPauseState, bool metaPauseState )
            {
                // GameObject.Destroy(gameObject) is getting called, but later.
                // This patches the crash, but doesn’t fix the flow.
                if ( this == null || gameObject == null)
                {
                    Debug.Log( "Spell(" + localName + ").PauseCallback:  This should NOT have happened!" );
                    PauseState.RemovePauseCallback( pc );
                    return;
                }

                // Disabling the behaviour stops Update, which freezes elapsedTime and every stage
                // timer while either pause flag is set.
                enabled = !( userPauseState || metaPauseState );
            } );

        localName = name;
        return pc;
    }

    /// Returns the bit mask allowing for valid targets to be considered during
    /// the applicable testing phases.
    public virtual int TargetMask
    {
        // Bit 1 is units, 2 buildings, 4 nodes; for example units plus nodes gives 5. Zero means
        // the spell works with no target at all.
        get { return ( canTargetUnits ? (int)TargetType.Unit : 0 ) | ( canTargetBuildings ? (int)TargetType.Building : 0 ) | ( canTargetNodes ? (int)TargetType.Node : 0 ); }
    }

    /// Returns the exclusion class of the spell instance.
    public string ExclusionClass
    {
        get { return exclusionClass; }
    }

    /// Indicates whether or not the spell is ready to cast, discounting the
    /// spell’s target.
    public virtual bool IsClearToCast
    {
        get { return true; }
    }

    /// Creates a spell with a designated target and initiates a cast.
    /// This function and all Cast functions should only be invoked on an instance
    /// already created via CastFromTemplate.
    public virtual void Cast( RTSEntity t )
    {
        // Test the target validity, falling to the basic defaults if not derived.
        targetEntity = t;
        if ( IsTargetValid( t ) )
        {
            // Parenting to the targeting node makes the spell and its effects follow the target. A
            // spell that targets nothing (TargetMask 0) is cast with a null target.
            if ( t != null )
            {
                transform.parent = t.GetTargetingNode().transform;
                transform.localPosition = Vector3.zero;
            }

            State = SpellState.Casting;
            // State is set to Casting first because AddEnchantment ignores targets once the spell
            // is in Post, Fizzle or Done.
            if ( t != null ) AddEnchantment( targetEntity );
        }
        else
        {
            // Entering Fizzle here still plays the fizzle effect, and the spell destroys itself
            // once fizzleDuration has passed.
            State = SpellState.Fizzle;  // Spell was fizzled.
        }
    }

    /// A predicate function indicating whether or not the target is valid.
    public virtual bool IsTargetValid( RTSEntity t )
    {
        // Verify unit’s current state.
        if ( IsTargetStillValid( t ) )
        {
            // Verify target template condition.
            if ( t == null || ( t != null && t.CanEnchant( this ) ) )
            {
                // Verfy target instance condition, must be validated by children.

                return true;
            }
        }

        return false;
    }

    /// Uilizes the passed in PoolableParticleSystem to start a temporary effect that handles itself.
    /// Safely guards against duplicate effects.
    protected void ConditionallyStartEffect( PoolableParticleSystem effectTemplate )
    {
        if ( effectTemplate != null && !effectInstances.ContainsKey( effectTemplate ) )
        {
            PoolableParticleSystem newEffect = (PoolableParticleSystem)Instantiate( effectTemplate, transform.position, effectTemplate.transform.rotation );
            newEffect.Start();
            newEffect.transform.parent = transform;  // Sets the spell instance as the parent.

            effectInstances[effectTemplate] = newEffect;  // Store reference to active effect.
        }
    }

    /// A function that tests whether or not a prevously valid target is still valid.
    /// If a Spell is targeted against a unit, and then the unit is destroyed (thus, invalidating the target),
    /// this function would return false.
    /// Passed in targets are allowed to be null when the spell is active against no unit willingly.
    /// (In such a case, a destroyed target does not necessitate a reset of the Spell’s conditions.)
    protected virtual bool IsTargetStillValid( RTSEntity t )
    {
        // Contextual exception, whereby spell could have been designed to affect no unit, and the
        // target is intentionally null, and thus not null.
        if( t == null )
        {
            // A null target is valid only for a spell that can target nothing; otherwise the spell
            // fizzles.
            if( TargetMask == 0 )
            {
                return true;
            }
            return false;
        }

        // Begin with an implicitly true condition that is set to false if any tests fail.
        bool isValid = true;

        // Test against classes of valid targets.
        if ( canCastAgainstLiving )
        {
            // With both living and dead allowed, aliveness is not checked at all.
            if ( !canCastAgainstDead && !( t.IsAlive() ) ) isValid = false;
        }
        else if ( canCastAgainstDead )
        {
            if ( t.IsAlive() ) isValid = false;
        }
        else
        {
            Debug.LogError( "Ladies and gentlemen, I am not making any sense." );
        }

        if ( canCastAgainstActive )
        {
            if ( !canCastAgainstInactive && !( t.IsActive() ) ) isValid = false;
        }
        else if ( canCastAgainstInactive )
        {
            if ( t.IsActive() ) isValid = false;
        }
        else
        {
            Debug.LogError( "Ladies and gentlemen, I am not making any sense." );
        }

        if ( isValid )
        {
            bool isClassTargetted = false;

            // Only the first matching class counts; a node also needs a free actor slot to count.
            if ( ( TargetMask & (int)TargetType.Unit ) != 0 && t is RTSUnit )
            {
                isClassTargetted = true;
            }
            else if ( ( TargetMask & (int)TargetType.Building ) != 0 && t is RTSBuilding )
            {
                isClassTargetted = true;
            }
            else if ( ( TargetMask & (int)TargetType.Node ) != 0 && t is RTSNode && ((RTSNode)t).node.CanAddActor() )
            {
                isClassTargetted = true;
            }

            if ( !isClassTargetted ) isValid = false;
        }

        return isValid;
    }

    /// Immediately transitions to Fizzle state and starts a reset.
    public virtual void Abort()
    {
        // The state changes first, so leaving Ongoing still finds the targets to take the
        // modifiers off. Enchantments are removed here as well as on leaving Fizzle;
        // RemoveEnchantments goes over what is left in targets, so a second call does nothing extra.
        State = SpellState.Fizzle;
        RemoveEnchantments();
    }

    /// Provides access to the target of the spell.
    public RTSEntity Target
    {
        get { return targetEntity; }
    }

    /// Called when the instance needs to update its logic.
    public virtual void Update()
    {
        // Base class implementation handles state update logic.
        // Derived versions should handle any cleanup:  e.g., de-toggling game state changes at the end of ongoing.

        // Perform no action if the spell is inactive.
        if ( spellState == SpellState.NA ) return;

        // Test whether or not all is going according to plan.
        if ( !IsTargetStillValid( targetEntity ) ) State = SpellState.Fizzle;

        // Increment elapsed time.
        elapsedTime += Time.deltaTime;

        switch ( spellState )
        {
            case SpellState.Casting:
                // Each stage only checks once per frame, so a zero duration still lasts one frame.
                if ( elapsedTime >= castingDuration ) State = SpellState.Ongoing;
                break;

            case SpellState.Ongoing:
                if ( elapsedTime >= ongoingDuration ) State = SpellState.Post;
                break;

            case SpellState.Post:
                if ( elapsedTime >= postDuration ) State = SpellState.Done;
                break;

            case SpellState.Fizzle:
                if ( elapsedTime >= fizzleDuration ) State = SpellState.Done;
                break;
        }
    }

    /// Air-coded function call as a requirement of BalanceEngine Integration.
    public void ShowInspector( bool editable )
    {
        // Ability name
        GUILayout.Label( GetMsg( "Description" ) );

        if ( editable )
        {
            // Mana cost
            GUILayout.BeginHorizontal();
            GUILayout.Label( GetMsg( "ManaCost" ), "leftlabel" );
            GUILayout.FlexibleSpace();
            GUILayout.Label( attributes.Value( Attr.ManaCost ).ToString(), "rightlabel" );
            GUILayout.EndHorizontal();
        }

        // Casting time
        GUILayout.BeginHorizontal();
        GUILayout.Label( GetMsg( "CastingTime" ), "leftlabel" );
        GUILayout.FlexibleSpace();
        GUILayout.Label( castingDuration.ToString( "f1" ), "rightlabel" );
        GUILayout.EndHorizontal();

        // Ongoing duration
        GUILayout.BeginHorizontal();
        GUILayout.Label( GetMsg( "Duration" ), "leftlabel" );
        GUILayout.FlexibleSpace();
        GUILayout.Label( ongoingDuration.ToString( "f1" ), "rightlabel" );
        GUILayout.EndHorizontal();
    }

    /// Property facilitating type-safe access to the instance’s state.
    public SpellState State
    {
        get { return spellState; }
        set
        {
            // Setting the same state again does nothing, so exit and entry work never runs twice
            // for one stage.
            if ( value != spellState )
            {
                // State-Agnostic to-be-done code
                bool shouldSelfDestruct = false;  // Indicates whether or not the instance should be removed.

                // State-Exit
                switch ( spellState )
                {
                    case SpellState.Casting:
                        DetachAndKillEffect( castingEffect );
                        // An aborted or failed cast does not complete (a teleport does not happen).
                        if ( value != SpellState.Fizzle ) OnCastEnd();
                        break;

                    case SpellState.Ongoing:
                        // Modifiers live only during Ongoing: added on entry, removed here before
                        // the enchantments are dropped in Post or Fizzle.
                        RemoveAttributeModifiers();

                        DetachAndKillEffect( ongoingEffect );
                        OnOngoingEnd();
                        break;

                    case SpellState.Post:
                        RemoveEnchantments();

                        DetachAndKillEffect( postEffect );
                        OnPostEnd();
                        // Only Post and Fizzle end the spell; destruction is deferred until the
                        // new state's entry work has run.
                        shouldSelfDestruct = true;
                        break;

                    case SpellState.Fizzle:
                        RemoveEnchantments();

                        DetachAndKillEffect( fizzleEffect );
                        OnFizzleEnd();
                        shouldSelfDestruct = true;
                        break;
                }

                // The stage timer restarts on every transition.
                spellState = value;
                elapsedTime = 0.0f;

                // State-Entry
                switch ( spellState )
                {
                    case SpellState.Casting:
                        ConditionallyStartEffect( castingEffect );
                        OnCast();

						// Report spell cast.
						BroadcastMessage( "OnGameEvent", new GameEvent( gameObject, "OnCast" ), SendMessageOptions.DontRequireReceiver );
                        break;

                    case SpellState.Ongoing:
                        AddAttributeModifiers();

                        ConditionallyStartEffect( ongoingEffect );
                        OnOngoing();
                        break;

                    case SpellState.Post:
                        ConditionallyStartEffect( postEffect );
                        OnPost();
                        break;

                    case SpellState.Fizzle:
                        ConditionallyStartEffect( fizzleEffect );
                        OnFizzle();
                        break;
                }

                // Deferred calls
                if ( shouldSelfDestruct ) SelfDestruct();
            }
        }
    }

    /// A convenience function dealing with disabling enchants on all targets.
    /// This should be called before the instance destroys itself.
    protected virtual void RemoveEnchantments()
    {
        // Goes backwards because RemoveEnchantment takes the entity out of targets while the loop
        // runs.
        for ( int i = targets.Count - 1; i >= 0; i-- )
        {
            RemoveEnchantment( targets[i] );
        }
    }

    /// Should be called on cast, target change, or any other time a new target is added.
    /// Safe to call repeatedly, with no ill effects.
    protected virtual void AddEnchantment( RTSEntity e )
    {
        // Do not consider new targets if the ongoing cast is post or fizzle, or done.
        if ( spellState == SpellState.Post || spellState == SpellState.Fizzle || spellState == SpellState.Done ) return;

        // Do not add the entity if the entity has already been added, or if it matches a prohibited exclusion class.
        if ( e.CanEnchant( this ) && !targets.Contains( e ) )
        {
            // An entity added during Ongoing gets its modifiers at once, since the Ongoing entry
            // pass has already run.
            targets.Add( e );
            e.AddEnchantment( this );

            if( spellState == SpellState.Ongoing )
            {
                AddAttributeModifiers( e );
            }
        }
    }

    /// Should be  called on post, fizzle, unit destroyed, or any other time an old target is removed.
    protected virtual void RemoveEnchantment( RTSEntity e )
    {
        targets.Remove( e );
        e.RemoveEnchantment( this );
    }

    /// An enter helper function.
    protected virtual void AddAttributeModifiers()
    {
        foreach ( RTSEntity e in targets )
        {
            AddAttributeModifiers( e );
        }
    }

    /// An exit helper function.
    protected virtual void RemoveAttributeModifiers()
    {
        foreach ( RTSEntity e in targets )
        {
            RemoveAttributeModifiers( e );
        }
    }
	
	/// A single entity version of the above logic.
	protected virtual void AddAttributeModifiers( RTSEntity e )
    {
		foreach( AttributeModifier attr in attributeModifiers )
        {
			// A target that has been destroyed is skipped rather than touched.
			if ( e != null ) e.attributes.AddModifier( attr );
        }
	}
	
	/// A single entity version of the above logic.
	protected virtual void RemoveAttributeModifiers( RTSEntity e )
    {
		foreach( AttributeModifier attr in attributeModifiers )
        {
			if ( e != null ) e.attributes.RemoveModifier( attr );
		}
	}

    /// Convenience function for a common task.
    protected void DetachAndKillEffect( PoolableParticleSystem go )
    {
        // Ensure preconditions.
        if ( go == null || !effectInstances.ContainsKey( go ) ) return;

        // The effect is detached so it outlives the spell object and fades out on its own.
        effectInstances[go].transform.parent = null;  // Remove parent.
        effectInstances[go].particleEmitter.emit = false;  // Turn off emissions, causing particles to live for their lifetime.
    }

    /// A virtual function intended to replace wildcard removal functionality with a rule-specific implementation.
    /// This should disable any connected effectInstances.
    public virtual void SilenceEffects() { }
	

    /// A convenience function for grouping all potentially applicable calls sequentially.
    public virtual void OnDestroy()
    {
        PauseState.RemovePauseCallback( pc );
        SelfDestruct();
    }

    /// Safely clean up state by sending out an RSVP and clearing state.
    public void SelfDestruct()
    {
        if ( !isDying )
        {
            // Guards against running twice, since Destroy leads to OnDestroy, which calls back
            // into this method.
            isDying = true;  // Special case for calling from natural dispatch and OnDestroy.
            // Set to Done directly rather than through State, so no exit work runs during
            // teardown.
            spellState = SpellState.Done;

            BroadcastMessage( "OnDestroy", SendMessageOptions.DontRequireReceiver );
            Destroy( gameObject );
        }
    }
}

/// An extended Spell mechanic that will teleport the unit to the designated waypoint upon completion.
public class TeleportSpell : Spell {
	
	public override void OnCastEnd()
	{
		// The cast assumes the target is an RTSUnit, so this spell should only be configured to
		// target units.
		if( IsTargetStillValid( targetEntity ) ) (( RTSUnit )targetEntity).Respawn();
		
		// Call parent when it is sensible to do so.
		base.OnCastEnd();
	}
	
}

/// An extended Spell mechanic that will only target things that are resistant to a set of dmgTypes.
public class WeakenSpell : Spell {
	
	public override bool IsTargetValid( RTSEntity t )
	{
		if ( !base.IsTargetValid( t ) ) return false;
		
		// A target must be resistant to at least one of these damage types to be accepted.
		if ( t.IsResistantTo( Damage.Physical)   || 
		     t.IsResistantTo( Damage.Cold)       ||
		     t.IsResistantTo( Damage.Hot)        ||
		     t.IsResistantTo( Damage.Electric)   ||
		     t.IsResistantTo( Damage.Radioactive)      ) return true;
		
		return false;
	}
	
}
