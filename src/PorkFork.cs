using UnityEngine;

/// <summary>
/// Picks "Main Menu" or "Pork Menu" once per run, keeping the choice in static fields, and loads
/// it.
/// </summary>
public class PorkFork : MonoBehaviour
{
	private static bool hasMadeDecision = false;
	private static bool usePork = false;

	public void Start()
	{
		if (!hasMadeDecision) {
			bool firstRun = GameConfig.instance.GetPref("firstRun", true);
			GameConfig.instance.SetPref("firstRun", false);
			if (!firstRun && DistributionPolicy.allowPork) {
				// Never on the first run; after that, the "pork" preference or a 1-in-99 roll, as
				// the int Random.Range excludes 99.
				if (GameConfig.instance.GetPref("pork", false) || Random.Range(0, 99) == 42) {
					usePork = true;    // Yo.  Monkeys!
				}
			}
			hasMadeDecision = true;
		}
		
		string tgt = "Main Menu";
		if (usePork) {
			tgt = "Pork Menu";
		}
		
		Application.LoadLevel(tgt);
	}
}
