using UnityEngine;

/// <summary>
/// Voting stays available (in prefs) until the player goes to the store page.
/// </summary>
public class RateController
{
    public SerializedPrefsBool IsVotingAvailibale { get; } = new SerializedPrefsBool("Common.Rate.IsVotingAvailable", true);

    public void RateNow()
    {
        Application.OpenURL(ServicesIds.VotingURL);
        IsVotingAvailibale.Value = false;
    }
}
