/*
 * Opens a support mail template, with subject and body from the feedback controller, once an
 * internet check succeeds; on failure no callback runs here, and the check is given the transition
 * lost-internet message.
 */
using Localization;
using Zenject;

public class BaseFeedbackButon : AbstractButton
{
    [Inject] private readonly FeedbackController _feedbackController;
    [Inject] private readonly IInternetConnection _internetConnection;

    protected override void ButtonAction()
    {
        _internetConnection.CheckConnection(InternetSuccesses, null, LostInternetMessage.transition);
    }

    protected void InternetSuccesses()
    {
        Transition();
    }

    protected void Transition()
    {
        _feedbackController.OpenMailTemplate("support@mail.example", _feedbackController.GetFeedbackSubject(),
            _feedbackController.GetFeedbackBody(string.Empty));
    }
}
