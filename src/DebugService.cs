using UnityEngine;

public class DebugService : IDebugService
{
    public void Log(string message)
    {
        Debug.Log(message);
    }

    public void Log(string tag, string message)
    {
        Debug.Log("[" + tag + "] " + message);
    }

    // The console has no colours: the colour is dropped.
    public void Log(string tag, string message, Color color)
    {
        Log(tag, message);
    }
}
