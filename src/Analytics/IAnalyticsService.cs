using System.Collections.Generic;

namespace Analytics
{
    public interface IAnalyticsService
    {
        void LogEvent(string message, List<string> parameters);
    }
}
