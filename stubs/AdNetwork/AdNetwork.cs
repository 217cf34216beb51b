// Stand-in for the rewarded ad network: whether an ad is ready and whether the user may watch
// one. A host or test sets both.
/// <summary>
/// The ad network's answers about rewarded ads.
/// </summary>
public static class AdNetwork
{
    public static bool RewardedAdReady { get; set; }

    public static bool UserMayWatch { get; set; }
}
