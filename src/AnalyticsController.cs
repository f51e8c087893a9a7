/*
 * Static analytics entry points for a named text or number value, or for a message with
 * parameters; each body is empty, so calls do nothing.
 */
using System.Collections.Generic;

public class AnalyticsController
{
    #region static methods
    public static void LogEvent(string categoryName, string parameterName, string parameterValue)
    {
    }

    public static void LogEvent(string categoryName, string parameterName, float parameterValue)
    {
    }

    public static void LogEventToAppMetrica(string message, List<string> parameters = null)
    {
    }
    #endregion
}
