using UnityEngine;

/// <summary>
/// Splits the map into square cells so a move can be reported by cell.
/// </summary>
public class WorldRooms
{
    public static WorldRooms instance = new WorldRooms();

    public float cellSize = 100f;

    /// <summary>
    /// Row-major id of the cell holding the position, 1000 cells a row.
    /// </summary>
    public int PositionCellId(Vector3 position)
    {
        return Mathf.FloorToInt(position.x / cellSize) + Mathf.FloorToInt(position.z / cellSize) * 1000;
    }
}
