using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sends the game's stats: purchases, named events and heartbeat figures, written to the log.
/// </summary>
public class StatsManager
{
    public static StatsManager Instance { get; private set; } = new StatsManager();

    public void TrackPurchase(double credits, float price, string source)
    {
        Debug.Log(string.Format("purchase: {0} credits for {1} cents from {2}", credits, price, source));
    }

    public void LogEvent(string name, Dictionary<string, object> data)
    {
        Debug.Log(string.Format("event {0}: {1}", name, string.Join(", ", data.Select(d => d.Key + "=" + d.Value))));
    }

    public void AppendHeartbeatStatsData(string category, string key, double amount)
    {
        Debug.Log(string.Format("heartbeat {0} {1}: {2}", category, key, amount));
    }
}
