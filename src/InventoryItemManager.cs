/*
 * Keeps two lists per exclusion class on a hidden singleton: every registered item, and the subset
 * not held in any inventory. The lists are returned directly, so callers such as InventoryItem add
 * and remove entries in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemManager : MonoBehaviour {
	private static InventoryItemManager s_Instance;

	public static InventoryItemManager Instance {
		get {
			if (s_Instance == null) {
				// Created on first use and hidden from the scene, so it is not saved with it.
				// AddComponent runs Awake, so both dictionaries exist before the instance is
				// returned.
				GameObject g = new GameObject("InventoryItemManager");
				g.hideFlags = HideFlags.HideAndDontSave;
				g.AddComponent(typeof(InventoryItemManager));
				s_Instance = (InventoryItemManager) g.GetComponent(typeof(InventoryItemManager));
			}
			return(s_Instance);
		}
	}

	public void OnApplicationQuit() {
		s_Instance = null;
	}

	public void Awake() {
		availableInstances = new Dictionary<string, List<InventoryItem>>();
		instances = new Dictionary<string, List<InventoryItem>>();
	}

	private Dictionary<string, List<InventoryItem>> instances;
	private Dictionary<string, List<InventoryItem>> availableInstances;

	public static List<InventoryItem> AvailableInstances(string exclusionClass) {
		// An empty list is created for a class the first time it is requested.
		if (!Instance.availableInstances.ContainsKey(exclusionClass)) {
			Instance.availableInstances[exclusionClass] = new List<InventoryItem>();
		}

		return(Instance.availableInstances[exclusionClass]);
	}

	public static List<InventoryItem> Instances(string exclusionClass) {
		if (exclusionClass == null) {
			return(null);
		}

		if (!Instance.instances.ContainsKey(exclusionClass)) {
			Instance.instances[exclusionClass] = new List<InventoryItem>();
		}

		return(Instance.instances[exclusionClass]);
	}

	/// <summary>
	/// Brings the item's membership in the available list in line with IsInInventory: a carried
	/// item is removed, and a free item is added once.
	/// </summary>
	public static void UpdateItem(InventoryItem ii) {
		List<InventoryItem> availableInstances = AvailableInstances(ii.ExclusionClass);

		if (ii.IsInInventory) {
			if (availableInstances.Contains(ii)) {
				availableInstances.Remove(ii);
			}
		} else {
			if (!availableInstances.Contains(ii)) {
				availableInstances.Add(ii);
			}
		}
	}
}
