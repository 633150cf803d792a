/*
 * Builds an alpha mask with one pixel per grid node and gives it to the ground material's "_Mask",
 * so the ground blends between its two texture sets by where buildings stand, or, in fixed maze
 * mode, by where actors may be placed. Start sets the tiling of both texture sets and their bump
 * maps and copies the first set onto mountainMat. It then draws the mask once and, outside fixed
 * maze mode, redraws it whenever the grid reports a change.
 */
using UnityEngine;
using System.Collections.Generic;


public class DynamicMixMapGenerator : MonoBehaviour
{
	// Intentionally making this public so it can be set per level
	public FilterMode filterMode;
	public int anisoLevel = 16;
	public int tileX = 1;
	public int tileY = 1;

	public bool useMixMap = true;
	public bool fixedMazeMode = false;
	public string[] forceTilingOn = null;

	public Material mountainMat;

	private Grid grid;
	private Texture2D mixMap;
	private Material m;
	/// <summary>
	/// Names of textures that keep tiling even when DistributionPolicy.skipGroundTiling is set;
	/// only whether a name is present as a key matters.
	/// </summary>
	private Dictionary<string, bool> forceTilingSet = new Dictionary<string, bool>();

	
	void Start()
	{
		foreach (string s in forceTilingOn) {
			forceTilingSet[s] = true;
		}

		grid = GridManager.grid;
		mixMap = new Texture2D(grid.GetXSize(), grid.GetYSize(), TextureFormat.Alpha8, false);
		mixMap.filterMode = filterMode;
		mixMap.anisoLevel = anisoLevel;

		renderer.material.SetTexture("_Mask", mixMap);
		Vector2 tileScale;
		if (DistributionPolicy.skipGroundTiling &&
		    !forceTilingSet.ContainsKey(renderer.material.GetTexture("_MainTex").name))
		{
			tileScale = new Vector2(1, 1);
		}
		else
		{
			// Integer division: a grid 10 nodes wide with tileX 3 repeats the texture 3 times, not
			// 3.33.
			tileScale = new Vector2(grid.GetXSize() / tileX, grid.GetYSize() / tileY);
		}

		Vector2 tile2Scale;
		if (DistributionPolicy.skipGroundTiling &&
		    !forceTilingSet.ContainsKey(renderer.material.GetTexture("_MainTex2").name))
		{
			tile2Scale = new Vector2(1, 1);
		}
		else
		{
			tile2Scale = new Vector2(grid.GetXSize() / tileX, grid.GetYSize() / tileY);
		}

		renderer.material.SetTextureScale("_MainTex", tileScale);
		renderer.material.SetTextureScale("_MainTex2", tile2Scale);
		renderer.material.SetTextureScale("_BumpMap", tileScale);
		renderer.material.SetTextureScale("_BumpMap2", tile2Scale);

		if (useMixMap) {
			renderer.material.SetTextureScale("_Mask", new Vector2(1,1));
		}

		if (mountainMat != null) {
			mountainMat.SetTexture("_MainTex", renderer.material.GetTexture("_MainTex"));
			mountainMat.SetTextureScale("_MainTex", tileScale);
		}

		if (useMixMap) {
			UpdateBoard();
		}

		if (useMixMap && !fixedMazeMode) {
			grid.AddCallback(delegate(bool isOpening, Vector3 pos) {
				UpdateBoard();
			});
		}
	}

	private void UpdateBoard()
	{
		if (grid == null) return;
		for(int i=grid.GetYSize()-1;i>=0;i--)
		{
			for(int j=grid.GetXSize()-1;j>=0;j--)
			{
				Node node = grid.GetNode(j,i);
				bool square;
				if (fixedMazeMode) {
					square = node.CanAddActor();
				} else {
					square = node.HasBuilding();
				}
				// Both axes are mirrored, so on a 10x10 grid node (0,0) writes pixel (9,9);
				// occupied nodes get alpha 0 and all others alpha 1.
				mixMap.SetPixel(grid.GetXSize()-(j+1),grid.GetYSize()-(i+1),(square ? Color.clear : Color.white));
			}
		}
		mixMap.Apply(false);
	}
}
