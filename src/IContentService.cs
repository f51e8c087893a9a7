/*
 * Exposes paid-version and unlock-all flags plus an unlock-all event.
 */
using System;

public interface IContentService
{
    bool IsPaidVersion { get; }
    bool IsUnlockAll { get; }
    event Action OnUnlockAll;
}
