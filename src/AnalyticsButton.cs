using System.Collections.Generic;
using UnityEngine;

public class AnalyticsButton : MonoBehaviour
{
    [SerializeField] private tk2dUIItem uiItem;

    [SerializeField] private string category;
    [SerializeField] private List<string> steps;

    /// <summary>
    /// The click handler is tied to the enabled state. A missing uiItem is tolerated.
    /// </summary>
    private void OnEnable()
    {
        if (uiItem)
        {
            uiItem.OnClick += SendYMAnalytics;
        }
    }

    private void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnClick -= SendYMAnalytics;
        }
    }

    private void SendYMAnalytics()
    {
    }
}
