/*
 * A label that picks a random key from its list on every refresh, so the text shown can change
 * from one refresh to the next.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;

public class LocalizationLabelLoadScreen : LocalizationLabel
{
    [SerializeField] private List<string> _keys = new List<string>();

    protected override void Refresh(string languageCode)
    {
        _key = _keys.GetRandomItem();
        base.Refresh(languageCode);
    }
}
