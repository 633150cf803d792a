using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base class for any targeting algorithm class.
/// Towers will pass along a list of valid and nearby candidates that are in their Kill Zone,
/// which they’ll be able to try and acquire for targeting.
/// </summary>
abstract public class TargetingAlgorithm : AttributedBehaviour {

	/// Whether or not target locking is permitted.  Probably will not be permitted over the tower upgrade chain.
	public bool allowTargetLocking = true;
	
	/// True value indicates the algorithm is available for normal use.
	/// False indicates the algorithm is not available for normal use.
	public bool isAvailable = true;
	
	/// A virtual/master function common to all possible targeting algorithms.
	/// Algorithms can implement their own additional steps, but all must use the following signature:
	public abstract void SelectTargets( RTSTower tower, List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass );
	
	/// A shared acceptance test between all targeting algorithms.  Algorithms will still have their own way of choosing
	/// a winner, but before doing so, they’ll want to test to see if the potential target passed in a predicate by calling
	/// this function.
	protected virtual bool Eligible( List<RTSEntity> potentialTargets, RTSEntity go, Damage dmgType, string prohibitedEnchantmentClass, bool ignoreEnchantments )
	{
		if ( go != null && go.IsActive() && potentialTargets.Contains( go ) && !go.IsImmuneTo( dmgType ) )
		{
			// An empty class disables the enchantment check; the fallback passes set
			// ignoreEnchantments to bypass it.
			if ( prohibitedEnchantmentClass != "" && go.IsEnchantedByClass( prohibitedEnchantmentClass ) && !ignoreEnchantments ) return false;
		    return true;
		}
		return false;
	}

	/// Checks and updates targets against potential targets for common overlap.
	protected void DoTargetLocking( List<RTSEntity> potentialTargets, List<RTSEntity> targets, Damage dmgType, int n, bool lockTargets, string prohibitedEnchantmentClass )
	{
		if ( lockTargets && allowTargetLocking )
		{
			// Selectively remove any target locked enemies who fail to pass the test.
			for( int i = targets.Count - 1; i >= 0; i-- )
				if ( !Eligible( potentialTargets, targets[i], dmgType, prohibitedEnchantmentClass, false ) ) targets.RemoveAt( i );
			
			// Selectively remove any trailing target locked enemies if we’ve shrunk.
			while ( targets.Count > n ) targets.RemoveAt( targets.Count - 1 );
		}
		else
		{
			// Without locking, every call starts from an empty list.
			targets.Clear();
		}
	}

}
