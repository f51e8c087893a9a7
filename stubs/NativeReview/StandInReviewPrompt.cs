// Stand-in for the store's native review prompt (not rebuilt): always available; each request is logged and counted.
using UnityEngine;

public static class StandInReviewPrompt
{
    static StandInReviewPrompt() => Engine.Resetting += () => RequestCount = 0;

    public static bool IsAvailable => true;

    /// <summary>How many times the prompt was requested since Engine.Reset.</summary>
    public static int RequestCount { get; private set; }

    public static void RequestReview()
    {
        RequestCount++;
        Debug.Log("Review prompt: shown");
    }
}
