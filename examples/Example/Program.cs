using System;

/// <summary>
/// Runs the parts together as a game would: the word SDK's jobs on the shipped data, the view
/// framework, and the letter board playing a level.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SdkExample.Run();
        UiExample.Run();
        BoardExample.Run();
    }
}
