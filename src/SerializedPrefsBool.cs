/*
 * Keeps a bool under one PlayerPrefs key as the int 1 or 0, reading it on every get and saving on
 * every set.
 */
using UnityEngine;

public class SerializedPrefsBool
{
    private readonly string _key;
    private readonly bool _defaultValue;

    public SerializedPrefsBool(string key, bool defaultValue = false)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public bool Value
    {
        // An unset key yields the default, and any nonzero stored int reads as true.
        get { return PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0) != 0; }
        set
        {
            PlayerPrefs.SetInt(_key, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
