/*
 * Decides whether to ask for feedback; FeedbackRequestChecker implements it.
 */
namespace Feedback
{
    public interface IFeedbackRequestChecker
    {
        bool CheckFeedbackRequest();
    }
}
