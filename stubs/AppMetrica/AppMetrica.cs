// Stand-in for the AppMetrica Unity plugin (nothing is sent): logs each event with its nested parameters and keeps
// them in ReportedEvents for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
}

public class AppMetrica : IYandexAppMetrica
{
    public static readonly List<(string Name, IDictionary<string, object> Parameters)> ReportedEvents =
        new List<(string, IDictionary<string, object>)>();

    /// <summary>
    /// The list is emptied on each Engine.Resetting, so a test sees only the events reported since
    /// the last reset.
    /// </summary>
    static AppMetrica() => Engine.Resetting += ReportedEvents.Clear;

    public static IYandexAppMetrica Instance { get; } = new AppMetrica();

    public void ReportEvent(string message) => ReportEvent(message, null);

    public void ReportEvent(string message, IDictionary<string, object> parameters)
    {
        ReportedEvents.Add((message, parameters));
        Debug.Log("AppMetrica event: " + message + (parameters == null ? "" : " " + Json(parameters)));
    }

    private static string Json(object value)
    {
        switch (value)
        {
            case null: return "null";
            case string s: return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            case bool b: return b ? "true" : "false";
            case IDictionary<string, object> d: return "{" + string.Join(",", d.Select(p => Json(p.Key) + ":" + Json(p.Value))) + "}";
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
