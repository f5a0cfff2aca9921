using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes as a player would: keys, waits, and what the console shows.
/// </summary>
internal static class Play
{
    public static int Count(string text) => Engine.Log.Count(line => line.EndsWith("] " + text));

    public static bool Shown(string text) => Count(text) > 0;

    // How many speech bubbles have been shown.
    public static int Lines() => Engine.Log.Count(line => line.Contains("] Bubble: "));

    /// <summary>
    /// Runs frames till the condition holds, failing after the given game time.
    /// </summary>
    public static void Until(Func<bool> condition, float seconds = 60)
    {
        for (int frames = 0; !condition(); frames++)
        {
            Assert.True(frames < seconds / Engine.FrameTime, "timed out");
            Engine.Step();
        }
    }

    /// <summary>
    /// Answers the next speech bubbles with Space, each once it has been open for 0.8 s.
    /// </summary>
    public static void Answer(int lines)
    {
        GameObject panel = Engine.Find("DialoguePanel");
        for (int i = 0; i < lines; i++)
        {
            Until(() => panel.activeSelf);
            int shown = Lines();
            Engine.Run(0.8f);
            Engine.Tap(KeyCode.Space);
            // The next line may open in the frame that closes this one.
            Until(() => !panel.activeSelf || Lines() > shown);
        }
    }
}
