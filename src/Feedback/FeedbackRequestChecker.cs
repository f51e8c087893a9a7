using Zenject;

namespace Feedback
{
    /// <summary>
    /// Asks for a rating on every second check (one per finished cycle) while voting is available.
    /// </summary>
    public class FeedbackRequestChecker : IFeedbackRequestChecker
    {
        private const int RequestInterval = 2;

        [Inject] private readonly RateController _rateController;

        private readonly SerializedPrefsInt _checksCount = new SerializedPrefsInt("Feedback.RequestChecksCount", 0);

        public bool CheckFeedbackRequest()
        {
            if (!_rateController.IsVotingAvailibale.Value) return false;
            _checksCount.Value++;
            return _checksCount.Value % RequestInterval == 0;
        }
    }
}
