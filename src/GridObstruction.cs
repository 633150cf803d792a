using UnityEngine;

[System.Serializable]
public class GridObstruction {
    public bool obstructActors = false;
    public bool obstructBuildings = false;
    public bool isTarget = false; // used for missiles, can we target this square
    /// <summary>
    /// -1 for x and y marks a square not yet assigned a grid position.
    /// </summary>
    public int x = -1;
    public int y = -1;
    
    public GridObstruction() {
        x = -1;
        y = -1;
    }
}
