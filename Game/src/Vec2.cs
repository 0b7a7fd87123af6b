using System;

/// <summary>
/// A cell of the board: x to the right, y up.
/// </summary>
[Serializable]
public struct Vec2
{
    public int x;
    public int y;

    public Vec2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
