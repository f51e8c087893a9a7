/*
 * Reachability flag and a check taking success, failure and alert kind.
 */
using System;

public interface IInternetConnection
{
    bool IsInternetExists { get; }

    void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage message);
}
