namespace SelbeRix.Word
{
    /// <summary>
    /// Up is Y + 1, Down is Y - 1, Left is X - 1 and Right is X + 1.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
