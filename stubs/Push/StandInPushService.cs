// Stand-in for the push notification service SDK (not rebuilt): registration with the app id is logged and remembered.
using UnityEngine;

public static class StandInPushService
{
    static StandInPushService() => Engine.Resetting += () => RegisteredAppId = null;

    /// <summary>The app id of the last registration, null before any.</summary>
    public static string RegisteredAppId { get; private set; }

    public static void Register(string appId)
    {
        RegisteredAppId = appId;
        Debug.Log("Push: registered for notifications with app id " + appId);
    }
}
