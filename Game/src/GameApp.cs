public enum GameMode
{
    Arcade,
    Daily
}

public static class GameApp
{
    /// <summary>
    /// Arcade plays the level list, Daily the daily puzzles.
    /// </summary>
    public static GameMode Mode = GameMode.Arcade;
}

public static class GameConst
{
    /// <summary>
    /// First letters get their word's colour.
    /// </summary>
    public static bool SpecialFirstLetter = true;

    /// <summary>
    /// A pressed tile shows an arrow from the tile pressed before it.
    /// </summary>
    public static bool ShowConnectArrow = true;
}
