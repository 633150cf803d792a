using UnityEngine;
using System.Collections.Generic;

/// This storage class wraps a unit, an enemy, so a List can sort units by movement rate.
/// The movement rate is read again on every comparison.
public struct SpeedComparator : System.IComparable
{
	public RTSEntity unit;
	
	public SpeedComparator(RTSEntity u)
	{
		unit = u;
	}
	
	/// An override on the default comparator provided in the generic List class.
	/// Utilizes the unit’s movement rate to compare with the following:
	/// other.
	public int CompareTo(System.Object otherObj)
	{
		SpeedComparator that = ( SpeedComparator )otherObj;
		RTSEntity o = that.unit;
		
		// We want to turn away from our initialization of two arrays 
		// to one, with each entry in the aggregate array containing the coupled values.
		// This will improve runtime efficiency, and just generally seem like a much
		// saner design.
		
		int result = 0;
		// Faster units sort first, since a negative result places this one ahead; equal speeds
		// keep no defined order.
		if ( unit.attributes.Value( Attr.MovementRate ) > o.attributes.Value( Attr.MovementRate ) ) result = -1;
		else if ( unit.attributes.Value( Attr.MovementRate ) < o.attributes.Value( Attr.MovementRate ) ) result = 1;
		
		return result;
	}  
}

/// A targeting mode that targets the fastest units within range.
/// Takes precedence over all other within-range actors that do not match this units rules list.
public class FastestInRange : TargetingAlgorithm
{
	protected List<SpeedComparator> candidates = new List<SpeedComparator>( 128 );
	protected List<RTSEntity> fallbacks = new List<RTSEntity>( 128 );
	
	/// An implementation of the virtual function found in TargetingAlgorithm.
	public override void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
    {
		// First translate old targeting list via locking logic, if enabled.
		DoTargetLocking( potentialTargets, targets, dmgType, n, lockTargets, prohibitedEnchantmentClass );
		
		// Locked targets that survive keep their slots; only the remaining slots are filled here.
		if ( targets.Count < n )
		{
			// We’ll want to sort our targets based on their movement rate.
			candidates.Clear();
			fallbacks.Clear();
			
			int i = 0;
			RTSUnit unit;
			while( i < potentialTargets.Count )
			{
				// Every potential target is cast to RTSUnit, so this algorithm expects only units
				// in the list.
				unit = ( RTSUnit )potentialTargets[i++];
				
				// Exclude candidates already acquired, null or dead.
				if ( !( targets.Contains( unit ) ) && unit != null && unit.GetHealth() > 0 )
				{
					// Load it in for the speed sort.
					candidates.Add( new SpeedComparator( unit ) );
				}
			}
			
			// Perform Sort, which invokes our compare stub implementation of the IComparable interface.
			candidates.Sort();
			
			i = 0;
			RTSEntity target;
			// Candidates that fail only the enchantment check wait in fallbacks, so enchanted
			// units are picked only after all unenchanted ones.
			while( i < candidates.Count && targets.Count < n )
			{
				target = candidates[i++].unit;
				if ( !targets.Contains( target ) )
				{
					// Add if it’s a yes, and put in fallback add-on queue otherwise.
					if ( Eligible( potentialTargets, target, dmgType, prohibitedEnchantmentClass, false ) )
					{
						targets.Add( target );
					}
					else
					{
						fallbacks.Add( target );
					}
				}
			}
			
			// Run fallback pass, if necessary.
			i = 0;
			RTSEntity fallback;
			while( i < fallbacks.Count && targets.Count < n )
			{
				fallback = fallbacks[i++];
				// The second pass ignores the prohibited enchantment class but keeps every other
				// check.
				if ( !targets.Contains( fallback ) && Eligible( potentialTargets, fallback, dmgType, prohibitedEnchantmentClass, true ) )
				{
					targets.Add( fallback );
				}
			}
		}
    }
}

public class FirstInRange : TargetingAlgorithm
{
	private List<RTSEntity> fallbacks = new List<RTSEntity>( 128 );
	
	/// An implementation of the virtual function found in TargetingAlgorithm.
	public override void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
    {
		// First translate old targeting list via locking logic, if enabled.
		DoTargetLocking( potentialTargets, targets, dmgType, n, lockTargets, prohibitedEnchantmentClass );
		
		// In this mode, We don’t care how long this unit has been spawned, or what the associated hitpoints are.
		// This is the simple behavior:  naively pick first available and colliding unit and stop.
		
		if ( targets.Count < n )
		{
			fallbacks.Clear();
			int i = 0;
			// List order decides priority, so the first eligible units in potentialTargets win.
			while ( i < potentialTargets.Count && targets.Count < n )
			{
				RTSUnit unit = ( RTSUnit )potentialTargets[i++];
				
				// To each potential target...
				if ( !targets.Contains( unit ) )
				{
					if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, false ) )
					{
						targets.Add( unit );
					}
					else
					{
						// If the target wasn’t eligible, defer check to second-pass.
						fallbacks.Add( unit );
					}
				}
			}
			
			// If there’s still targets to acquire, get them here...
			i = 0;
			while ( i < fallbacks.Count && targets.Count < n )
			{
				RTSEntity target = fallbacks[i++];
				if ( !targets.Contains( target ) && Eligible( potentialTargets, target, dmgType, prohibitedEnchantmentClass, true ) )
				{
					targets.Add( target );
				}
			}
		}
    }
}

/// A targeting mode that targets the last unit that was spawned, within range.
/// This is mainly used as a behavior for archers.
public class LastInRange : TargetingAlgorithm
{
	private List<RTSEntity> fallbacks = new List<RTSEntity>( 128 );

	/// An implementation of the virtual function found in TargetingAlgorithm.
	public override void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
    {
		// First translate old targeting list via locking logic, if enabled.
		DoTargetLocking( potentialTargets, targets, dmgType, n, lockTargets, prohibitedEnchantmentClass );
		
		if ( targets.Count < n )
		{
			fallbacks.Clear();
			// Run through potentialTargets backwards, finding a unit per targetable slot requested.
			// Essentially potentialTargets is storing colliding units based on Unity physics,
			// in the order that they were generated. (Hasn’t needed to ever sort them.)
			int i = potentialTargets.Count - 1;
			// Walks from the end of the list, giving the latest entries priority; fallbacks keep
			// that reversed order.
			while ( i >= 0 && targets.Count < n )
			{
				RTSUnit unit = ( RTSUnit )potentialTargets[i--];
				
				// To each potential target...
				if ( !( targets.Contains( unit ) ) )
				{
					// If the unit was eligible...
					if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, false ) )
					{
						targets.Add( unit );
					}
					else
					{
						// If the target wasn’t eligible, defer check to second-pass.
						fallbacks.Add( unit );
					}
				}
			}
			
			// If there’s still targets to acquire, get them here...
			i = 0;
			while ( i < fallbacks.Count && targets.Count < n )
			{
				RTSEntity target = fallbacks[i++];
				if ( !targets.Contains( target ) && Eligible( potentialTargets, target, dmgType, prohibitedEnchantmentClass, true ) )
				{
					targets.Add( target );
				}
			}
		}
    }
}

/// This storage class associates a unit, an enemy, with its neighbour count.
/// This prevents the need to call GetNumNeighbors more than once per copy.
struct NeighborsComparator : System.IComparable
{
	public int numNeighbors;
	public RTSUnit unit;
	
	public NeighborsComparator(RTSUnit u)
	{
		numNeighbors = -1;
		unit = u;
	}
	
	public int GetNumNeighbors()
	{
		// -1 marks the count as not yet fetched; the cache is kept only in this copy of the
		// struct.
		if ( numNeighbors == -1 ) numNeighbors = unit.GetNumNeighbors();
		return numNeighbors;
	}
	
	/// An override on the default comparator provided in the generic List class.
	/// Utilizes the unit’s neighbour count to compare with the following:
	/// other.
	public int CompareTo(System.Object otherObj)
	{
		NeighborsComparator that = ( NeighborsComparator )otherObj;
		
		// We want to turn away from our initialization of two arrays 
		// to one, with each entry in the aggregate array containing the coupled values.
		// This will improve runtime efficiency, and just generally seem like a much
		// saner design.
		if ( GetNumNeighbors() < that.GetNumNeighbors() ) return 1;
		if ( GetNumNeighbors() > that.GetNumNeighbors() ) return -1;
		return 0;
	}  
}

/// An implementation of the targeting algorithm that a towers default unit-targeting mode points it towards.
/// This targeting mode compares active potential targets that are within range against each other to choose the enemy
/// with the highest number of neighbors.
public class MostNeighborsInRange : TargetingAlgorithm
{
	protected List<RTSEntity> fallbacks = new List<RTSEntity>( 128 );

	/// An implementation of the virtual function found in TargetingAlgorithm.
	public override void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
    {
		// First translate old targeting list via locking logic, if enabled; without locking the
		// target list is reset, since SelectTargets is being called every cycle.
		DoTargetLocking( potentialTargets, targets, dmgType, n, lockTargets, prohibitedEnchantmentClass );

		int num_potential_targets = potentialTargets.Count;
		
		// Huh, would you look at that!  It’s surprisingly like the FastestInRange,
		// so some copy-pasta was leveraged here as a first-pass run.
		if ( num_potential_targets > 0 )
		{
			// No presort: each slot below scans the entire candidate set for the most neighbours.  
			
			// We’re knowingly using the slow rescan below
			// as opposed to a sort since it is not assured that all of the elements in
			// potentialTargets is a viable target at that juncture.
			
			// We’ll want to pick all of our targets based on GetNumNeighbors.
			
			// Find most suited candidates, for number of targets desired, whether already locked, or virgins.
			for( int candidate = 0; candidate < n && targets.Count < n; candidate++ )
			{
				RTSUnit bestContender = null;
				
				// Each slot rescans every candidate, about n times the list size in checks, and
				// takes the one with the most neighbours; on ties the earliest in the list wins.
				for ( int i = 0; i < num_potential_targets; i++ )
				{
					RTSUnit unit = ( RTSUnit )potentialTargets[i];

					// First Pass.
					// To each active unit…
					if ( unit != null && unit.IsActive() && !targets.Contains( unit ) )
					{
						if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, false ) )
						{
							// For future reference, it’d probably be able to use a good old-fashioned swap here, if necessary.
							// (Using an array instead of a dynamic collection)
							if ( bestContender == null || unit.GetNumNeighbors() > bestContender.GetNumNeighbors() )
							{
								bestContender = unit;
							}
						}
					}
				}

				// Add this round’s best contender to the targets, unless already there.
				if ( bestContender != null && !( targets.Contains( bestContender ) ) )
				{
					targets.Add( bestContender );
				}
			}
			
			// No more groundhog day, if there is no targets yet (not even fallbacks), or not enough targets,
			// run another round of candidate matching from within the fallback group.
			// Move out of below for emergencies, if nessesary.
			if ( targets.Count < n )
			{
				// Find most suited candidates, for number of targets desired, whether already locked, or virgins.
				for( int candidate = 0; candidate < n && targets.Count < n; candidate++ )
				{
					RTSUnit bestContender = null;
					
					for ( int i = 0; i < num_potential_targets; i++ )
					{
						RTSUnit unit = ( RTSUnit )potentialTargets[i];

						// Second Pass.
						// To each active unit…
						if ( unit != null && unit.IsActive() && !targets.Contains( unit ) )
						{
							if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, true ) )
							{
								// For future reference, it’d probably be able to use a good old-fashioned swap here, if necessary.
								// (Using an array instead of a dynamic collection)
								if ( bestContender == null || unit.GetNumNeighbors() > bestContender.GetNumNeighbors() )
								{
									bestContender = unit;
								}
							}
						}
					}

					// Add this round’s best contender to the targets, unless already there.
					if ( bestContender != null && !( targets.Contains( bestContender ) ) )
					{
						targets.Add( bestContender );
					}
				}
			}
			// End to run below for emergencies, if nessesary.
		}
    }
}

struct StrengthComparator : System.IComparable
{
	public RTSUnit unit;
	public bool invertLogic;
	
	public StrengthComparator(RTSUnit u, bool i)
	{
		invertLogic = i;
		unit = u;
	}
	
	/// An override on the default comparator provided in the generic List class.
	/// Utilizes the unit’s health to compare with the following:
	/// other.
	public int CompareTo(System.Object otherObj)
	{
		StrengthComparator that = ( StrengthComparator )otherObj;
		RTSUnit o = that.unit;
		
		// We want to turn away from our initialization of two arrays 
		// to one, with each entry in the aggregate array containing the coupled values.
		// This will improve runtime efficiency, and just generally seem like a much
		// saner design.
		
		int result = 0;
		if ( unit.GetHealth() > o.GetHealth() ) result = -1;
		else if ( unit.GetHealth() < o.GetHealth() ) result = 1;
		
		// Reversing the sign turns strongest first into weakest first.
		if ( invertLogic ) result *= -1;
		
		return result;
	}  
}

/// A targeting mode that targets the units with the most health within range, or the least with invertLogic.
/// Takes precedence over all other within-range actors that do not match this units rules list.
public class StrongestInRange : TargetingAlgorithm
{
	public bool invertLogic = false;
	protected List<RTSEntity> fallbacks = new List<RTSEntity>( 128 );
	
	/// An implementation of the virtual function found in TargetingAlgorithm.
	public override void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
    {
		// First translate old targeting list via locking logic, if enabled.
		DoTargetLocking( potentialTargets, targets, dmgType, n, lockTargets, prohibitedEnchantmentClass );
		int num_potential_targets = potentialTargets.Count;
		
		// If no less than n targets present, consider algorithm complete, otherwise, look for suitable substitutes.
		if ( targets.Count < n && num_potential_targets > 0 )
		{
			for( int test_candidate = 0; test_candidate < n && targets.Count < n; test_candidate++ )
			{
				// Compare against contenders for as many candidate slots that is necessary.
				RTSUnit best_contender = null;
				
				for ( int i = 0; i < num_potential_targets; i++ )
				{
					RTSUnit unit = ( RTSUnit )potentialTargets[i];
					
					// First Pass.
					// To each active unit…
					if ( unit != null && unit.IsActive() && !targets.Contains( unit ) )
					{
						// If the unit was eligible, but a match and/or contester was already found for this forum…
						if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, false ) )
						{
							// Determine whether or not this contender is better than the last...
							// Defer to use swap and leverage assurance.
							bool replace_status = unit.GetHealth() > ( (best_contender!=null)?best_contender.GetHealth():0 );
							
							// With invertLogic, equal health also replaces the current best, so
							// the last unit among equally weak ones wins.
							if ( invertLogic ) replace_status = !replace_status;
							
							if ( best_contender == null || replace_status )
							{
								// Found a contender that is the new best match for test candidate.
								best_contender = unit;
							}
						}
					}
				}
				
				if ( best_contender != null && !targets.Contains( best_contender ) )
					targets.Add( best_contender );
			}
			
			// If there is no target enemies YET to be acquired, run alternate pass & prefer second-best unit.
			if ( targets.Count < n )
			{
				for( int test_candidate = 0; test_candidate < n && targets.Count < n; test_candidate++ )
				{
					// Compare against contenders for as many candidate slots that is necessary.
					RTSUnit best_contender = null;
					
					for ( int i = 0; i < num_potential_targets; i++ )
					{
						RTSUnit unit = ( RTSUnit )potentialTargets[i];
						
						// Second pass.
						// To each active unit…
						if ( unit != null && unit.IsActive() && !targets.Contains( unit ) )
						{
							// If the unit was eligible, but a match and/or contester was already found for this forum…
							if ( Eligible( potentialTargets, unit, dmgType, prohibitedEnchantmentClass, true ) )
							{
								// Determine whether or not this contender is better than the last...
								// Defer to use swap and leverage assurance.
								bool replace_status = unit.GetHealth() > ( (best_contender!=null)?best_contender.GetHealth():0 );
								
								if ( invertLogic ) replace_status = !replace_status;
								
								if ( best_contender == null || replace_status )
								{
									// Found a new contender that is the new best match for test candidate.
									best_contender = unit;
								}
							}
						}
					}
					
					if ( best_contender != null && !targets.Contains( best_contender ) )
						targets.Add( best_contender );
				}
			}
			
			// Coding by groundhog day.
		}
    }
}
