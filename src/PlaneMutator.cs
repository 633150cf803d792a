using UnityEngine;

/// <summary>
///  Randomizes Y coordinates of bevel vertices... 
///  I think this only fixes one platform, not the latest config on all?
/// (Look for otherledges.obj mesh, to enable this singleton... it's about
///  2 out of 29 map locations.)
/// </summary>
public class PlaneMutator : MonoBehaviour {
	
	public float bevelYMax;
	public float bevelYMin = -0.5f;

	public bool recalcTangents = true;
	public bool useBevel = true;
	
	// Use this for initialization
	void Start () {
		Mesh m = ((MeshFilter)(GetComponent(typeof(MeshFilter)))).mesh;
		Vector3[] verts = m.vertices;
		
		// neat trick... get the old tangents if you plan on redoing the tangents afterwards
		// for later use in building the new tangent vector array
		Vector4[] tangents = null;
		if(recalcTangents) {
			tangents = m.tangents;
		}
		
		Vector3[] vertsNew = new Vector3[verts.Length];
		
		int i;
		
		// generate perturbed vertices (tangents built after)
		// Careful, these didn't need embedded damping, so only damp vertices on borders
		// and in a quicker one to boot.
		for(i = 0; i < vertsNew.Length; i++) {
			Vector3 curVert = verts[i];
			
			if(useBevel) {
				if(Mathf.Approximately(0.5f, Mathf.Abs(curVert.x)) || 
	  				Mathf.Approximately(0.5f, Mathf.Abs(curVert.z))) {
		            curVert.y = Random.Range(bevelYMin, bevelYMax);
					curVert.x = curVert.x * Random.Range(0.99f, 1.01f);
					curVert.z = curVert.z * Random.Range(0.99f, 1.01f);
				}
			}
			
			vertsNew[i] = curVert;
		}

		// regenerate normals
		m.vertices = vertsNew;
		m.RecalculateNormals();

		if(recalcTangents) {
			Vector3[] normalsNew = m.normals;
			
			// building new tangent vectors from old tangents and refreshed normals
			Vector4[] tangentsNew = new Vector4[verts.Length];
			for(int j = 0; j < tangentsNew.Length; j++) {
				Vector3 newNormal = normalsNew[j];
				float w = tangents[j].w;
				Vector3 tweakVector = new Vector3(-1, 0, 0);
				Vector3.OrthoNormalize(ref newNormal, ref tweakVector);
				Vector4 newTangent = tweakVector;
				newTangent.w = w;
				tangentsNew[j] = newTangent;
			}
		
			// regenerate tangents
			m.tangents = tangentsNew;
		}
		
		// and optimize the mesh.
		m.Optimize();
	}
}
