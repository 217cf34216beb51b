using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of rewarded ads: asks the ad network whether the user may watch one and
/// whether one is ready.
/// </summary>
public class IncentAdManager : MonoBehaviour
{
    public bool HasAd
    {
        get { return AdNetwork.RewardedAdReady; }
    }

    public bool EligableForWatchToEarn()
    {
        return AdNetwork.UserMayWatch;
    }

    public void LogEvent(string name, string source)
    {
        StatsManager.Instance.LogEvent(name, new Dictionary<string, object> { { "source", source } });
    }
}
