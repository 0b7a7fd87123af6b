using System.Collections.Generic;

/// <summary>
/// Stand-in for the game's sound player: sound is a device, so this only records what played.
/// </summary>
public static class AudioUtils
{
    public static readonly List<string> Played = new List<string>();

    public static void PlaySound(string name)
    {
        Played.Add(name);
    }
}

public enum Audios
{
    huaci_10
}
