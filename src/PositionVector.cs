using System;

/// <summary>
/// A cell of the board: x across, y along the world z axis. A class, so "no cell" can be null,
/// and serializable, so the scene sets Game's start cell.
/// </summary>
[Serializable]
public class PositionVector
{
    public int x;
    public int y;

    public PositionVector(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
