namespace SelbeRix.Word
{
    /// <summary>
    /// Whether a key (a word to find) has been used on the map.
    /// </summary>
    public enum KeyState
    {
        Unused,
        Used
    }
}
