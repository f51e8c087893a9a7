/// <summary>
/// Holds fixed identifiers as static strings: the publisher store page, the rating link, the ad and
/// push service keys and the in-app billing key. Nothing here changes at run time.
/// </summary>
public static class ServicesIds
{
    public static string PublucherURL
    {
        get
        {
            return "https://play.google.com/store/apps/dev?" + "id=" + "0000000000000000000";
        }
    }

    public const string VotingURL = "market://details?" + "id=" + "com.example.kidsdoctor";

    public static string AppodealApiKey
    {
        get
        {
            return "YOUR_APPODEAL_API_KEY";
        }
    }

    public static string OneSignalKey
    {
        get
        {
            return "YOUR_ONESIGNAL_APP_ID";
        }
    }

    public const string GooglePlayRSAToken = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
}
