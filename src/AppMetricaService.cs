/*
 * Sends events to AppMetrica and turns a flat parameter list into a nested dictionary, in which
 * each entry is the key of the next and the last entry is the innermost value.
 */
using System.Collections.Generic;
using Analytics;
using Zenject;
using System.Linq;


public class AppMetricaService : IAnalyticsService
{
    [Inject] private readonly IDebugService _debugService;

    public void LogEvent(string message, List<string> parameters = null)
    {
        if (parameters.IsNullOrEmpty())
        {
            AppMetrica.Instance.ReportEvent(message);
        }
        else
        {
            Dictionary<string, object> dictionary;

            // One parameter becomes a key with an empty string value, for example ["x"] gives {x:
            // ""}.
            if (parameters.Count == 1)
            {
                 dictionary = new Dictionary<string, object>
                {
                    {parameters[0], string.Empty}
                };
                
                AppMetrica.Instance.ReportEvent(message, dictionary);
            }
            else
            {
                // The caller's list loses its last two entries here. Example: [a, b, c, d] gives
                // {c: d}, and the loop then wraps outward to {b: {c: d}} and {a: {b: {c: d}}}.
                var lastParam = parameters.Last();
                parameters.RemoveAt(parameters.Count - 1);

                dictionary = new Dictionary<string, object>
                {
                    {parameters.Last(), lastParam}
                };

                parameters.RemoveAt(parameters.Count - 1);

                if (!parameters.IsNullOrEmpty())
                {
                    for (int i = parameters.Count - 1; i >= 0; i--)
                    {
                        dictionary = new Dictionary<string,object>()
                        {
                            {parameters[i], dictionary}
                        };
                    }
                }
                
                AppMetrica.Instance.ReportEvent(message, dictionary);
            }
        }
    }
}
