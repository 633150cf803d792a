using UnityEngine;

/// <summary>
/// Puts a copy of hatTemplate on the Bip01 head bone, with zero local offset, unit scale and no
/// rotation. This happens when the "santa" preference is set, or when DistributionPolicy.allowSanta
/// holds and the local day falls in the range tested for month 12.
/// </summary>
public class SantaHatController : MonoBehaviour
{
	public GameObject hatTemplate;
	
	private GameObject hatInstance;
	
	void Start()
	{
		if (GameConfig.instance.GetPref("santa", false) ||
		    (DistributionPolicy.allowSanta && System.DateTime.Now.Month == 12 &&
		 System.DateTime.Now.Day >= 20 && System.DateTime.Now.Day <= 30)) {
			Transform tgt = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head");
			hatInstance = (GameObject) Instantiate(hatTemplate);
			hatInstance.transform.parent = tgt;
			hatInstance.transform.localPosition = Vector3.zero;
			hatInstance.transform.localScale = Vector3.one;
			hatInstance.transform.localRotation = Quaternion.identity;
		}
	}
}
