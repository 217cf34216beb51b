/*
 * Defines a purchase package whose rewards are a list of resources supplied at construction. Grant
 * applies them to the user one at a time, and LogSuccess reports the purchase to stats. Grant
 * sends Credits to the credit balance and total spend, sends VIPPoints to the VIP point adder, and
 * passes any other resource to a generic update.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data model package for all Leftover packages.
/// </summary>
public class LeftOverPackage : PurchasePackage
{
    public LeftOverPackage(string name, string platformId, float price, List<Engine.Resource> resourceGrants) : base(name, platformId, price)
    {
        ResourceGrants = resourceGrants;
    }

    /// <summary>
    /// Grant user the package purchase.
    /// </summary>
    public override void Grant()
    {
        foreach(Engine.Resource r in ResourceGrants)
        {
            switch(r.Name)
            {
            // TotalSpend grows by Price only inside this case, so spend is recorded only when the
            // grant list holds a resource named Credits.
            case "Credits":
                    {
                        // Count is cast to int, so any fractional part is dropped before it
                        // reaches the balance.
                        UserManager.Instance.User.Credits += (int)r.Count;
                        UserManager.Instance.User.GetResource("TotalSpend").Count += Price;
                    }
                    break;
            case "VIPPoints":
                    {
                        UserManager.Instance.User.AddVIPPoints((int)r.Count, "purchase");
                    }
                    break;
                default:
                    {
                        UserManager.Instance.User.UpdateResource(r);
                    }
                    break;
            }
        }

        // The user is saved once, after every resource in the list has been applied, not once per
        // resource.
        UserManager.Instance.Save(true);
    }

    /// <summary>
    /// Logs the success.
    /// </summary>
    /// <param name="source">Source.</param>
    public override void LogSuccess(string source)
    {
        base.LogSuccess(source);
        // The credits figure sent to tracking, the event and the heartbeat comes from the first
        // resource named Credits in the grant list.
        double credits = ResourceGrants.Find((r) => r.Name == "Credits").Count;
        StatsManager.Instance.TrackPurchase(credits, Price, source);
        StatsManager.Instance.LogEvent("buyPagePurchaseSuccess", new Dictionary<string, object>
        {
            { "packageID", PlatformId },
            { "credits", credits.ToString() },
            { "price", Price.ToString() },
            { "source", source },
            { "playerLevel", UserManager.Instance.User.Level.LevelNum.ToString() }
        });

        StatsManager.Instance.AppendHeartbeatStatsData("Inflow", "purchase", credits);
    }
}
