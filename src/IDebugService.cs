/*
 * Logging with an optional tag and an optional text colour.
 */
using UnityEngine;

public interface IDebugService
{
    void Log(string message);

    void Log(string tag, string message);

    void Log(string tag, string message, Color color);
}
