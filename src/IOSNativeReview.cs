using UnityEngine;

/// <summary>
/// The store's own review prompt, offered on iOS only.
/// </summary>
public class IOSNativeReview
{
    public bool IsAvailable
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer && StandInReviewPrompt.IsAvailable; }
    }

    public void Show()
    {
        StandInReviewPrompt.RequestReview();
    }
}
