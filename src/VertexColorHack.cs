/*
 * Sets every existing vertex color of the object's shared mesh to white at start, which changes
 * every object that uses that mesh.
 */
using UnityEngine;

public class VertexColorHack : MonoBehaviour {
	private void Start() {
		MeshFilter filter = (MeshFilter) gameObject.GetComponent(typeof(MeshFilter));
		Mesh mesh = filter.sharedMesh;
		Color[] nc = new Color[mesh.colors.Length];
		for (int i = 0; i < nc.Length; ++i) {
			nc[i] = Color.white;
		}
		mesh.colors = nc;
	}
}
