using System;

/// <summary>
/// Runs the parts together as a game would: the word SDK's jobs on the shipped data.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SdkExample.Run();
        UiExample.Run();
    }
}
