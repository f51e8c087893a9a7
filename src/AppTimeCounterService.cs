using System;
using UnityEngine;

/// <summary>
/// Counts this session's play time and the total of all sessions (kept in prefs); a pause or quit
/// saves the total and reports the session length.
/// </summary>
public class AppTimeCounterService : MonoBehaviour
{
    private const string TotalTimeKey = "Common.TotalSessionTimer";
    private static readonly int[] MinuteBuckets = { 1, 3, 10, 30, 60, 120 };

    private float _previousSessionsTime;

    public event Action<float> OnSessionInterrupt;

    public float CurrentSessionTimer { get; private set; }

    public float TotalSessionTimer { get { return _previousSessionsTime + CurrentSessionTimer; } }

    /// <summary>
    /// Minutes bucket of a time in seconds: "0-1", "1-3", "3-10", "10-30", "30-60", "60-120" or "120+".
    /// </summary>
    public string GetTimeStringForAnalytics(float seconds)
    {
        var minutes = seconds / 60f;
        var lower = 0;
        foreach (var bucket in MinuteBuckets)
        {
            if (minutes < bucket) return lower + "-" + bucket;
            lower = bucket;
        }
        return lower + "+";
    }

    private void Awake()
    {
        _previousSessionsTime = PlayerPrefs.GetFloat(TotalTimeKey, 0f);
    }

    private void Update()
    {
        CurrentSessionTimer += Time.unscaledDeltaTime;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause) SessionInterrupt();
    }

    private void OnApplicationQuit()
    {
        SessionInterrupt();
    }

    private void SessionInterrupt()
    {
        PlayerPrefs.SetFloat(TotalTimeKey, TotalSessionTimer);
        PlayerPrefs.Save();
        if (OnSessionInterrupt != null) OnSessionInterrupt(CurrentSessionTimer);
    }
}
