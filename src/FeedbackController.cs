/*
 * Builds and opens feedback mails through mailto links. Initialize records the device model, OS
 * and app version once, and GetFeedbackBody fills the localized body format with the player's text
 * and those details. OpenMailTemplate escapes the subject and body before handing the link to the
 * OS.
 */
using System;
using Localization;
using UnityEngine;
using Zenject;

/// <summary>
/// Opens the mail app with a localized subject and a body ending in the device details.
/// </summary>
public class FeedbackController : IInitializable
{
    [Inject] private readonly ILocalizationController _localizationController;

    private string _deviceInfo;

    public void Initialize()
    {
        _deviceInfo = string.Format("{0}\n{1}\n{2}", SystemInfo.deviceModel, SystemInfo.operatingSystem, Application.version);
    }

    public void OpenMailTemplate(string email, string subject, string body)
    {
        // Only the subject and body are escaped: a subject "Hi there" becomes "Hi%20there". The
        // address goes into the link unchanged.
        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", email, Uri.EscapeDataString(subject),
            Uri.EscapeDataString(body)));
    }

    public string GetFeedbackSubject()
    {
        return _localizationController.GetText("Feedback.Subject");
    }

    public string GetRateFeedbackSubject()
    {
        return _localizationController.GetText("Feedback.Rate.Subject");
    }

    public string GetFeedbackBody(string text)
    {
        // The localized format may use only {0} and {1}. Before Initialize runs, _deviceInfo is
        // null and formats as empty.
        return string.Format(_localizationController.GetText("Feedback.Body"), text, _deviceInfo);
    }
}
