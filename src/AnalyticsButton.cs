/*
 * Sends a fixed analytics event, with its category and step list set in the inspector, each time
 * the linked tk2d UI item is clicked while this component is enabled.
 */
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using Zenject;

public class AnalyticsButton : MonoBehaviour
{
    [Inject] private readonly IAnalyticsService _analyticsService;

    [SerializeField] private tk2dUIItem uiItem;

    [SerializeField] private string category;
    [SerializeField] private List<string> steps;

    private void OnEnable()
    {
        // Without an assigned item nothing is subscribed, so the component sends nothing.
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
        // A copy, as the service consumes the list it is given.
        _analyticsService.LogEvent(category, new List<string>(steps));
    }
}
