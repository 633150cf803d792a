/*
 * Draws the new-game menu: one button per game mode, each with a rollup panel that animates open
 * to list that mode's sub-modes. Init sizes one animation per mode from measured text heights, and
 * Update advances them by frame time. OnSubGUI commits their pending state on each Layout event,
 * so the layout and drawing passes see the same heights. Choosing a playable sub-mode copies its
 * settings into GameConfig and loads the mode's scene.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameSubModeDefinition {
	public string	name;
	public string	label;
	public string	description;
	public string	grid;
	public string	rounds;
	public string	properties;
	public string	messages;
	public bool		allowInDemo;
	public int		displayOrder;
}

[System.Serializable]
public class GameModeDefinition{
	public string					name;
	public string					description;
	public string					sceneName;
	public GameSubModeDefinition[]	subModes;
	public int						highScoreTabs;
}

/// <summary>
/// Animates an integer between minValue and maxValue with smoothstep easing. Calls write only the
/// next* fields, and Next copies them into the live fields, so changes made mid-frame take effect
/// at the next commit.
/// </summary>
public class RollupAnimationState {
	public bool isActive = false;
	bool isOpening = false;
	float elapsedTime = 0.0f;
	float animationDuration = 0.0f;
	public int minValue = 0;
	public int maxValue = 0;
	
	bool nextIsOpening = false;
	bool nextIsActive = false;
	float nextElapsedTime = 0.0f;
	
	public RollupAnimationState(float ad,int maxV) {
		animationDuration = ad;
		isActive = false;
		isOpening = false;
		nextIsActive = false;
		nextIsOpening = false;
		elapsedTime = 0.0f;
		nextElapsedTime = 0.0f;
		minValue = 0;
		maxValue = maxV;
	}
	
	/// <summary>
	/// True while opening, when fully open, or while still closing; only a finished close makes
	/// this false.
	/// </summary>
	public bool isCurrentlyOpen {
		get {
			return isActive || isOpening;
		}
	}
	
	/// <summary>
	/// The start and end arguments are ignored and minValue to maxValue is used. Smoothstep of 0.25
	/// gives 0.25*0.25*(3-0.5) = 0.15625 of the range, and 0.5 gives exactly half.
	/// </summary>
	float hermite(int start,int end,float value) {
		return Mathf.Lerp(minValue,maxValue,value*value*(3.0f-2.0f*value));
	}
	
	public int curValue {
		get {
			// Clamping the elapsed time keeps the eased fraction at or below 1.
			if(elapsedTime >= animationDuration) elapsedTime = animationDuration;
			float val;
			if(isActive) {
				if(isOpening) {
					val = hermite(minValue,maxValue,elapsedTime/animationDuration);
				} else {
					// Closing runs the curve backwards from the remaining time.
					val = hermite(minValue,maxValue,(animationDuration-elapsedTime)/animationDuration);
				}
			} else {
				if(isOpening) {
					val = maxValue;
				} else {
					val = minValue;
				}
			}
			// The value is truncated and then clamped. For example, with a max of 200, 0.25s into
			// a 0.5s open gives a fraction of 0.5 and a value of 100.
			int rVal = (int)val;
			if(rVal <= minValue) rVal = minValue;
			else if(rVal >= maxValue) rVal = maxValue;
			return rVal;
		}
	}
	
	public void RollUp() {
		if(isOpening && isActive) {	// We're rolling down and active; take whatever we have done and reflect it
			// Reflecting keeps the height continuous: 0.2s into a 0.5s open becomes 0.3s into the
			// close, and both give a fraction of 0.4.
			nextElapsedTime = animationDuration - nextElapsedTime;
		} else if(!isActive) {	// We're not active; just start us over from scratch
			nextElapsedTime = 0.0f;
		}
		
		nextIsOpening = false;
		nextIsActive = true;
	}
	
	public void RollDown() {
		if(!isOpening && isActive) {	// We're rolling up and active; take whatever we have done and reflect it
			nextElapsedTime = animationDuration - nextElapsedTime;
		} else if(!isActive) {	// We're not active; just start us over from scratch
			nextElapsedTime = 0.0f;
		}
		
		nextIsOpening = true;
		nextIsActive = true;
	}
	
	/// <summary>
	/// Only a live-active animation advances. On reaching the duration it clamps and schedules
	/// itself inactive, and isOpening then decides whether curValue rests at max or min.
	/// </summary>
	public void AddDelta(float delta) {
		if(!isActive) return;
		nextElapsedTime = nextElapsedTime + delta;
		if(nextElapsedTime >= animationDuration) {
			nextElapsedTime = animationDuration;
			nextIsActive = false;
		}
	}
	
	/// <summary>
	/// NewGameGUI calls this on Layout events, and once right after the first RollDown.
	/// </summary>
	public void Next() {
		isActive = nextIsActive;
		isOpening = nextIsOpening;
		elapsedTime = nextElapsedTime;
	}
}

public class NewGameGUI : GUIBehavior {
	public GameModeDefinition[]				gameModes;
	public GUISkin							skin;
	public int								insetAmount	= 20;
	private bool							isInitialized;
	GameModeDefinition						lastGmd;
	/// <summary>
	/// Holds one animation per mode, keyed by the definition object and built once in Init.
	/// </summary>
	private Dictionary<GameModeDefinition,RollupAnimationState> rollups = new Dictionary<GameModeDefinition,RollupAnimationState>();
	private GUIContent						rollupContent = new GUIContent("");
	
	/// <summary>
	/// Runs once, on the first OnSubGUI, and sets the skin first so the named styles resolve. Each
	/// open height is the sub-mode count times the button height, plus 45, plus the mode
	/// description height, plus the tallest sub-mode description. For example, 3 buttons of 30, a
	/// description of 40 and a tallest of 20 give 90+45+40+20 = 195.
	/// </summary>
	public void Init() {
		if(!isInitialized) {
			GUI.skin = skin;
			
			GUIStyle	fixedWidthButtonStyle = "fixedwidthbutton";
			GUIStyle	sublabelStyle = "mainmenulabel";
			
			// The full height of one sub-mode button is its fixed height plus vertical padding and
			// border.
			int fixedHeight = (int) (fixedWidthButtonStyle.fixedHeight + fixedWidthButtonStyle.padding.top + fixedWidthButtonStyle.padding.bottom + fixedWidthButtonStyle.border.top + fixedWidthButtonStyle.border.bottom);
			foreach(GameModeDefinition gmd in gameModes) {
				// Text is measured at the layout width minus insetAmount+12, the same margin the
				// inset area subtracts when drawn.
				int xSize = layoutInfo.xSize - (insetAmount + 12);
				int descriptionSize = (int) sublabelStyle.CalcHeight(Util.GUIContent(gmd.description),xSize);
				int largestModeSize = 0;
				for(int i=0;i<gmd.subModes.Length;i++) {
					int thisModeDescriptionSize = (int) sublabelStyle.CalcHeight(Util.GUIContent(gmd.subModes[i].description),xSize);
					if(thisModeDescriptionSize > largestModeSize) largestModeSize = thisModeDescriptionSize;
				}
				rollups[gmd] = new RollupAnimationState(0.5f,(gmd.subModes.Length * fixedHeight) + 45 + descriptionSize + largestModeSize);
			}
			lastGmd = null;
			isInitialized = true;
		}
	}
	
	public void Update() {
		// The rollups do not exist until Init has run, so this returns early.
		if(!isInitialized) return;
		foreach(GameModeDefinition gmd in gameModes) {
			// Only pending time is written here; the change shows after the next Layout commit.
			rollups[gmd].AddDelta(Time.deltaTime);
		}
	}
	
	public override void OnSubGUI() {
		Init();
		// The first draw opens the first mode and commits at once. This needs gameModes to hold at
		// least one entry.
		if(lastGmd == null) {
			rollups[gameModes[0]].RollDown();
			rollups[gameModes[0]].Next();
			lastGmd = gameModes[0];
		}

		// Committing only on Layout keeps heights fixed between the Layout pass and the later
		// events of a frame, which must see the same GUILayout rects.
		if(Event.current.type == EventType.Layout) {
			foreach(GameModeDefinition gmd in gameModes) {
				rollups[gmd].Next();
			}
		}
		
		bool isDemoMode = !VersionCheck.instance.IsProperlyLicensed();
		
		GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent(GetMsg("DisplayName")),GUI.skin.window);
		for(int j = 0;j < gameModes.Length; j++) {
			GameModeDefinition gmd = gameModes[j];
			// Below full progress the label gets a suffix; for example, 0.425 shows " [42%
			// loaded]".
			float loadProgress = Application.GetStreamProgressForLevel(gmd.sceneName);
			string loadProgressString = "";
			if(loadProgress < 1.0f) {
				loadProgressString = " [" + ((int) (loadProgress*100.0f)) + "% loaded]";
			}
			GUIContent button = Util.GUIContent(gmd.name + loadProgressString);
			// Open or closing modes draw with the "dropbutton" style instead of the normal button.
			Rect buttonRect = GUILayoutUtility.GetRect(button,rollups[gmd].isCurrentlyOpen ? (GUIStyle)"dropbutton" : GUI.skin.button);
			buttonRect = new Rect(buttonRect.xMin,buttonRect.yMin,buttonRect.width,buttonRect.height);
			if(GUI.Button(buttonRect,button,rollups[gmd].isCurrentlyOpen ? (GUIStyle)"dropbutton" : GUI.skin.button)) {
				// Clicking the selected mode does nothing. Otherwise the previous mode rolls up if
				// it is open, and this one rolls down.
				if(lastGmd != gmd) {
					GameEvent e = new GameEvent(gameObject,"OnClick");
					gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
					if(lastGmd != null && rollups[lastGmd].isCurrentlyOpen) {
						// Roll up
						rollups[lastGmd].RollUp();
					}
					rollups[gmd].RollDown();
					lastGmd = gmd;
				}
			}
			if(rollups[gmd].isCurrentlyOpen) {
				// Reserves a layout slot at the current animated height, then replaces the rect
				// with one indented by 4 and as wide as the window minus insetAmount+4.
				Rect mainBoxRect = GUILayoutUtility.GetRect(rollupContent,(GUIStyle)"dropbox",GUILayout.Height(rollups[gmd].curValue));
				mainBoxRect = new Rect(mainBoxRect.xMin+4.0f,mainBoxRect.yMin,layoutInfo.LayoutRect.width-(insetAmount+4),rollups[gmd].curValue);
				GUI.BeginGroup(mainBoxRect,"",(GUIStyle)"dropbox");
				{
					// The inner area always uses the full open height minus 8, so content lays out
					// at its final size while the group clips it during the roll.
					Rect insetBoxRect = new Rect(4.0f,4.0f,layoutInfo.LayoutRect.width-(insetAmount+12),rollups[gmd].maxValue-8);
					GUILayout.BeginArea(insetBoxRect,"");
					{
						GUILayout.Space(5);
						GUILayout.Label(gmd.description);
						GUILayout.Space(15);
						
						string curDescription = "";
						
						// Sorts sub-modes by displayOrder. Sub-modes that share a displayOrder
						// overwrite each other, so only the last one in the array is listed.
						Dictionary<int,GameSubModeDefinition>	modeSorter = new Dictionary<int,GameSubModeDefinition>();
						for(int i=0;i<gmd.subModes.Length;i++) modeSorter[gmd.subModes[i].displayOrder] = gmd.subModes[i];
						int[]	sortedKeys = new int[modeSorter.Count];
						modeSorter.Keys.CopyTo(sortedKeys,0);
						System.Array.Sort(sortedKeys);
						foreach(int dispOrder in sortedKeys) {
							GameSubModeDefinition smd = modeSorter[dispOrder];
							
							// Tint: reddish while the scene can't be loaded yet, yellow for
							// sub-modes locked in demo mode, green when playable.
							bool isLevelReady = Application.CanStreamedLevelBeLoaded(gmd.sceneName);
							
							if(!isLevelReady) {
								Color darkRed = new Color(1.0f,0.5f,0.5f,0.75f);
								Util.GUIPushColor(darkRed);
							} else {
								if(isDemoMode && !smd.allowInDemo) {
									Color yellow = new Color(1.0f,1.0f,0.5f,1.0f);
									Util.GUIPushColor(yellow);
								} else {
									Color green = new Color(0.5f,1.0f,0.5f,1.0f);
									Util.GUIPushColor(green);
								}
							}
							string buttonLabelText = smd.label != "" ? smd.label : smd.name;
							GUIContent btnText = Util.GUIContent(buttonLabelText);
							Rect buttonRect2 = GUILayoutUtility.GetRect(btnText,(GUIStyle)"fixedwidthbutton");
							// The hovered button's description is shown in the label under the
							// list.
							if(buttonRect2.Contains(Event.current.mousePosition)) {
								curDescription = smd.description;
							}
							if(GUI.Button(buttonRect2,buttonLabelText,(GUIStyle)"fixedwidthbutton")) {
								// Clicks on sub-modes whose scene isn't ready, or that are locked
								// in demo mode, are ignored.
								if(isLevelReady && (!isDemoMode || smd.allowInDemo)) {
									GameEvent e = new GameEvent(gameObject,"OnClick");
									gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
									GameConfig.instance.chosenRounds = smd.rounds;
									GameConfig.instance.chosenGrid = smd.grid;
									GameConfig.instance.chosenProperties = smd.properties;
									GameConfig.instance.chosenMessages = smd.messages;
									GameConfig.instance.gameName = gmd.name + " / " + buttonLabelText;
									// The code is the mode index, then "/", then the sub-mode's
									// index in the unsorted subModes array, not its display
									// position; for example "1/0".
									GameConfig.instance.gameCode = j.ToString() + "/" + System.Array.IndexOf(gmd.subModes,smd);
									PauseState.Flush();
									Application.LoadLevel(gmd.sceneName);
								}
							}
							// Pops the color pushed by whichever branch ran above, so pushes and
							// pops stay paired per button.
							Util.GUIPopColor();
						}

						GUILayout.Space(5);
						GUILayout.Label(curDescription,(GUIStyle)"mainmenulabel");
						GUILayout.FlexibleSpace();
					} GUILayout.EndArea();
				}
				GUI.EndGroup();
			}
		}
		GUILayout.EndArea();
	}
}
