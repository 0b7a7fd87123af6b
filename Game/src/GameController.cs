using UnityEngine;

/// <summary>
/// The scene's game object that holds the board's grid.
/// </summary>
public class GameController : MonoBehaviour
{
    public BasicGrid basicGrid;
}

/// <summary>
/// The board's cells, each cellSize wide and high, cell (0, 0) at the grid's origin.
/// </summary>
public class BasicGrid : MonoBehaviour
{
    public float cellSize = 266f;

    /// <summary>
    /// The cell's position in the grid's own space when isLocal, else in the world.
    /// </summary>
    public Vector3 GetCell3DPosition(Vec2 cell, bool isLocal)
    {
        Vector3 local = new Vector3(cell.x * cellSize, cell.y * cellSize, 0f);
        return isLocal ? local : transform.TransformPoint(local);
    }
}
