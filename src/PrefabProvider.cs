/*
 * Exposes the inspector-assigned prefab and material arrays as dictionaries keyed by object name.
 * Each dictionary is built on first access and then reused. The static instance is found in the
 * scene on first use and cleared on quit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabProvider : MonoBehaviour
{
	static private PrefabProvider		s_Instance;
	public static PrefabProvider instance {
		get {
			if(s_Instance == null) {
				s_Instance	= FindObjectOfType(typeof(PrefabProvider)) as PrefabProvider;
				
				if(s_Instance == null) {
					Debug.Log("Could not locate a PrefabProvider object.  You have to have exactly one PrefabProvider in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	private void OnApplicationQuit()
	{
		s_Instance		= null;
	}		

	public	GameObject[]					prefabs;
	public	Material[]						terrains;

	private Dictionary<string, GameObject>	prefabSetData;
	private Dictionary<string, Material>	terrainSetData;

	public Dictionary<string, GameObject>	prefabSet {
		get {
			if(prefabSetData == null) {
				prefabSetData					= new Dictionary<string, GameObject>();
				
				foreach(GameObject prefab in prefabs) {
					// When two entries share a name, the later one in the array wins. Changes made
					// to the arrays after the first access are not reflected.
					prefabSetData[prefab.name]	= prefab;
				}
			}
			
			return prefabSetData;
		}
	}

	public Dictionary<string, Material> terrainSet {
		get {
			if(terrainSetData == null) {
				terrainSetData					= new Dictionary<string, Material>();
				
				foreach(Material terrain in terrains) {
					terrainSetData[terrain.name]	= terrain;
				}
			}
			
			return terrainSetData;
		}
	}
}
