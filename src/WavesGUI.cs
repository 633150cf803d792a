using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a Custom GUI Script that will display a window containing the wave count and all the sprites for waves to
/// come. As this is wired in a script, I'm only coding exactly what is needed for it to display, nothing dynamic.
/// </summary>
public class WavesGUI : GUIBehavior {
	public Texture2D infinitySymbol;
	protected int currentWave = 0;
	protected Spawner[] waveSet;
	private GameConfig gc;
	protected int lastUpdatedWave;
	public int wavesToDisplay=6;
	
	
	GUIContent[] waveData;
	
	protected void AutoWire() {
		// We're only checking for wavedata in stage 0, regardless of the status of the cache
		if (currentWave == 0) {
			// we're not dynamically pulling the numbers of waves we want.
			if (waveData == null) {
				// Setting the size of the Layout's Text area
				waveData = new GUIContent[wavesToDisplay];
				// Width grows by 42 per wave slot on top of a fixed 92; with the default 6 slots
				// that is 92 + 252 = 344.
				layoutInfo.xSize = 92 + 42* wavesToDisplay;
				layoutInfo.UpdateLayoutRect();
				
				mgr.SetDirty();
			}
			gc = GameConfig.instance;
			List<Spawner> spawners = new List<Spawner>();
			
			Spawner spawner = Player.instance.CurrentWave;
			if (spawner!=null) currentWave = spawner.waveID;
			
			// Walks the nextLevel chain from the player's current wave, so waveSet holds only the
			// current wave and those after it.
			while (spawner!=null) {
				spawners.Add(spawner);
				spawner = spawner.nextLevel;
			}
			
			if (spawners.Count>0) {
				waveSet = new Spawner[spawners.Count]; // we might use a linked list or a list, but after the stage set is determined we won't be changing
				for (int i=0;i<spawners.Count;i++) waveSet[i] = spawners[i];
				for (int i=0;i<wavesToDisplay;i++) {
					if (i<waveSet.Length) waveData[i] = CreateContentForWave(waveSet[i]);
				}
				
			}
		}
	}
	
	protected void UpdateCache()
	{
		if (currentWave!= lastUpdatedWave) 
		{
			lastUpdatedWave = currentWave;
			List<Spawner> spawners = new List<Spawner>();
			
			Spawner spawner = Player.instance.CurrentWave;
			if (spawner!=null) currentWave = spawner.waveID;
			
			while (spawner!=null) {
				spawners.Add(spawner);
				spawner = spawner.nextLevel;
			}
			
			// Unlike AutoWire, this refreshes only while at least wavesToDisplay waves remain, so
			// near the end the old icons and waveSet stay in place.
			if (spawners.Count>0 && spawners.Count>=wavesToDisplay) {
				waveSet = new Spawner[spawners.Count]; // we might use a linked list or a list, but after the stage set is determined we won't be changing
				for (int i=0;i<spawners.Count;i++) waveSet[i] = spawners[i];
				for (int i=0;i<wavesToDisplay;i++) {
					if (i<waveSet.Length) waveData[i] = CreateContentForWave(waveSet[i]);
				}
				
			}
		}
	}
	
	protected GUIContent CreateContentForWave(Spawner s) {
		// okay, who is this actor? I need their portrait!
		RTSEntity actor = (RTSEntity)s.baddieTemplate.GetComponent(typeof(RTSEntity));
		// Throws if the enemy's IconSet property names no entry in namedIconSets, since the
		// dictionary indexer is used directly.
		return (new GUIContent(s.waveID.ToString(),gc.namedIconSet[(string)actor.properties[Property.IconSet]].normalIcon));
		
	}
	
	public override void OnSubGUI() {
		AutoWire();
		UpdateCache();
		
		if (currentWave > 0) {
			
			GUILayout.BeginArea(layoutInfo.LayoutRect,Util.CustomStyle("wavewindow"));
			// quick scrub of currentWave to see if we've updated it
			int previousWave = currentWave;
			// Reads CurrentWave without a null check; currentWave > 0 is taken to mean a wave is
			// still active.
			currentWave = Player.instance.CurrentWave.waveID;
			
			// When the chain is no longer than the display, the highlight moves right by the waves
			// passed since waveSet was built; otherwise slot 0 is the current wave.
			int indent = (waveSet.Length<=wavesToDisplay) ? currentWave-waveSet[0].waveID : 0;
			
			int i;
			if (currentWave!=previousWave) {
				for (i=0; i<wavesToDisplay; i++) {
					if (i<waveSet.Length) waveData[i] = CreateContentForWave(waveSet[i]);
				}
			}
			
			GUILayout.BeginHorizontal();
			
			i=0;
			
			foreach (GUIContent data in waveData) {
				if (data!=null) {
					Rect r = GUILayoutUtility.GetRect(data,GUI.skin.customStyles[5]);
					// Only the slot whose position equals indent gets the current-wave styles.
					if (i==indent) {
						GUI.Box(r,data,"currentwave");
						GUI.Box(r,data,"currentwavelabel");					
					} else {
						GUI.Box(r,data,"wave");
						GUI.Box(r,data,"wavelabel");					
					}
					
				} 
				
				i++;
				// Spacing goes between slots only, not after the last one.
				if (i<wavesToDisplay) GUILayout.Space(11);
			}
			
			if (DistributionPolicy.useExtendedWaveDisplay== true)
			{
				GUILayout.Space(4);
				
				
				string _totalWaves = Player.instance.TotalWaves.ToString();
				// A total of -1 shows the infinity symbol instead of a number.
				if (_totalWaves == "-1")
				{
					GUILayout.Label(Util.GUIContent(infinitySymbol),Util.CustomStyle("wavecountinf"));
				}
				else
				{
					GUILayout.Label(_totalWaves,Util.CustomStyle("wavecount"));
				}
			}
			GUILayout.EndHorizontal();
			
			GUILayout.EndArea();
		}
	}
}
