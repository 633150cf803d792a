/*
 * Tints an entity's textured materials while it is selected, cycles them through a configured
 * color list and shows an attack-radius sphere. ActivateSelectron saves each material's color in
 * renderer and material order, and DeactivateSelectron restores them by walking the same order, so
 * the indices match only while those renderers and materials stay the same. While active, Update
 * moves throbColor toward the current list entry and paints it. The colors and speed are read from
 * Properties under propertyKey.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * The default selectron component. You can add one to an entity to have it flash when selected.
 */
public class EntitySelectron : Selectron {
	public LerpMethod throbMethod; // deprecated
	public GameObject radiusSphereTemplate;

	private GameObject radiusSphereClone;

	private int throbState;
	private Color throbColor;

	private bool isActive;
	List<Color> oldColors = new List<Color>();

	protected RTSEntity entity; // nullable
	
	/// <summary>
	/// Static, so it is shared by every instance. A change reaches each active selectron at its
	/// next UpdateSphere.
	/// </summary>
	private static bool showRadiusSphere = true;
	public static bool ShowRadiusSphere {
	  get { return showRadiusSphere; }
	  set { showRadiusSphere = value; }
	}

	/// <summary>
	/// Reads "&lt;key&gt;.Colors.Count" and then each "&lt;key&gt;.Colors[i]", where a missing
	/// entry becomes Color.clear and a missing count gives an empty array. ThrobSpeed defaults to
	/// 10.
	/// </summary>
	protected override void InitProperties() {
		base.InitProperties();
		int colorCount = Properties.instance.Get(propertyKey + ".Colors.Count", 0);
		properties[Property.Colors] = new Color[colorCount];
		for (int i = 0; i < colorCount; i++) {
			ref Color c = ref ((Color[]) properties[Property.Colors])[i];
			c = Properties.instance.Get(propertyKey + ".Colors[" + i + "]", Color.clear);
		}
		properties[Property.ThrobSpeed] = Properties.instance.Get(propertyKey + ".ThrobSpeed", 10.0f);
	}

	public override bool IsActive() {
		return isActive;
	}
	public override void DeactivateSelectron() {
		isActive = false;

		Component[] comparr = GetComponentsInChildren(typeof(Renderer));
		int colorIndex = 0;
		foreach (Renderer r in comparr) {
			foreach (Material m in r.materials) {
				// Uses the same filter as ActivateSelectron, so colorIndex walks oldColors in step
				// with the saved order.
				if (m.mainTexture == null || !m.HasProperty("_Color")) continue;
				if (colorIndex < oldColors.Count) {
					m.color = oldColors[colorIndex];
				}
				colorIndex++;
			}
		}
		oldColors.Clear();
		if (radiusSphereClone != null) {
			Destroy(radiusSphereClone);
			radiusSphereClone = null;
		}
	}

	public override void ActivateSelectron() {
		UpdateSphere();
		// The throb starts from the last list color, and throbState 0 makes the first list color
		// the first target.
		throbColor = ((Color[])properties[Property.Colors])[((Color[])properties[Property.Colors]).Length - 1];
		
		Component[] comparr = GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in comparr) {
			foreach (Material m in r.materials) {
				if (m.mainTexture == null || !m.HasProperty("_Color")) continue;
				oldColors.Add(m.color);
				m.color = throbColor;
			}
		}
		throbState = 0;
		isActive = true;
	}

	/// <summary>
	/// The entity is looked up lazily. The sphere is spawned at the entity's position with no
	/// parent and a diameter of twice AttackRadius, and it is destroyed when the static flag is
	/// turned off.
	/// </summary>
	private void UpdateSphere() {
		if (entity == null) {
			entity = (RTSEntity) GetComponent(typeof(RTSEntity));
		}

		if (radiusSphereClone == null && entity.attributes.Has(Attr.AttackRadius) && showRadiusSphere) {
			radiusSphereClone = (GameObject) Instantiate(radiusSphereTemplate, transform.position, Quaternion.identity);
			radiusSphereClone.transform.localScale = Vector3.one * (entity.attributes.ValueAsFloat(Attr.AttackRadius) * 2);
		} else if (radiusSphereClone != null && !showRadiusSphere) {
		  Destroy(radiusSphereClone);
		  radiusSphereClone = null;
		}
	}
	
	void Update() {
		if (!isActive)
			return;

		// check for destroyed entities
		UpdateSphere();
		
		// Colors are compared as RGBA vectors. Within 0.0001 squared distance, the color snaps to
		// the target and the index moves on with wrap-around, so with 3 colors, state 2 becomes 0.
		if (((Vector4)(throbColor - ((Color[])properties[Property.Colors])[throbState])).sqrMagnitude <= 0.0001f) {
			// distance condition, force matching color
			throbColor = ((Color[])properties[Property.Colors])[throbState];
			throbState = ++throbState % ((Color[])properties[Property.Colors]).Length;
		} else {
			// special speed condition, keep updating short-lane spheric lerp state
			for (float delta = Time.deltaTime * (float) properties[Property.ThrobSpeed]; delta > 1.0f; delta--) {
				throbState = ++throbState % ((Color[])properties[Property.Colors]).Length;
			}
			throbColor = Colorx.Slerp(throbColor, ((Color[])properties[Property.Colors])[throbState], Time.deltaTime * (float)properties[Property.ThrobSpeed]);
		}

		// Unlike activation, this paints every textured material without checking for _Color.
		foreach (Renderer r in GetComponentsInChildren(typeof(Renderer))) {
			foreach (Material m in r.materials) {
				if (m.mainTexture != null) {
					if (throbState >= ((Color[]) properties[Property.Colors]).Length) {
						throbState = 0;
					}
					m.color = throbColor;
				}
			}
		}
	}
}
