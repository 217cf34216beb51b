using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Consumable package whose credit amount is derived from its price in cents.
/// </summary>
public class CreditPackage : PurchasePackage
{
    public static float BaseCreditsPerDollar = 100.0f; // Tweak this to adjust final currency inflation
    public static float RoundCreditsFactor = 1.0f;
    public enum DiscountType
    {
        None,
        Sale,
        SpecialOffer
    }

    public CreditPackage(string name, string platformId, float price, float baseScaleFactor, DiscountType discount = DiscountType.None) : base(name, platformId, price)
    {
        Consumable = true;
        BaseScaleFactor = baseScaleFactor;
        Discount = discount;
    }

    /// <summary>
    /// Calculated quantity bought as a result of BaseCreditsPerDollar * Price * (1 + baseScaleFactor).
    /// </summary>
    /// <value>The quantity bought.</value>
    public virtual int Quantity
    {
        get
        {
            // inflation factor is in price (cents).
            float val = BaseCreditsPerDollar * (Price / 100.0f) * (1 + BaseScaleFactor);
            // The sale or offer bonus applies only when the package has that discount type and one
            // is currently active. Otherwise the base amount is used.
            if(Discount == DiscountType.Sale && SaleManager.Instance.ActiveSale != null)
            {
                val *= (1 + SaleManager.Instance.ActiveSale.PercentageDiscount);
            }
            else if(Discount == DiscountType.SpecialOffer && SpecialOfferManager.Instance.LastActiveOffer != null)
            {
                val *= (1 + SpecialOfferManager.Instance.LastActiveOffer.PercentageDiscount);
            }

            // The cast cannot drop a fraction, because RoundCredits already returns a whole
            // number.
            return (int)RoundCredits(val);
        }
    }

    /// <summary>
    /// The base scale factor we use to adjust package pricing.
    /// </summary>
    /// <value>The base scale factor.</value>
    public float BaseScaleFactor { get; protected set; }

    /// <summary>
    /// Gets the kind of discount applied to this package.
    /// </summary>
    /// <value>The discount type.</value>
    public DiscountType Discount { get; protected set; }

    /// <summary>
    /// Gets the display high cost.
    /// </summary>
    /// <value>The display high cost.</value>
    public float DisplayHighCost
    {
        get
        {
            float val = 0.0f;
            if(Discount == DiscountType.Sale && SaleManager.Instance.ActiveSale != null)
            {
                // Example: Price 499 with a 0.5 discount gives Round(4.99 * 1.5 = 7.485) = 7, then
                // 6.99, then 699 cents. Without an active matching discount the result is 0.
                val = (Mathf.Round((Price / 100.0f) * (1.0f + SaleManager.Instance.ActiveSale.PercentageDiscount)) - 0.01f) * 100.0f;
            }
            else if(Discount == DiscountType.SpecialOffer && SpecialOfferManager.Instance.LastActiveOffer != null)
            {
                val = (Mathf.Round((Price / 100.0f) * (1.0f + SpecialOfferManager.Instance.LastActiveOffer.PercentageDiscount)) - 0.01f) * 100.0f;
            }

            return val;
        }
    }

    /// <summary>
    /// Since in some cases we want to use higher rounded numbers.
    /// </summary>
    /// <returns>The credits.</returns>
    /// <param name="val">Value.</param>
    public static float RoundCredits(float val)
    {
        // hacky fixes for unrounded values
        if(Mathf.Round(val) >= val && val > (500 * RoundCreditsFactor))
        {
            return Mathf.Round(val / (5 * RoundCreditsFactor)) * (5 * RoundCreditsFactor); // round to 5
        }
        else if(Mathf.Round(val) >= val && val > (5 * RoundCreditsFactor))
        {
            // With RoundCreditsFactor at 1 this gives the same result as plain rounding.
            return Mathf.Round(val / RoundCreditsFactor) * RoundCreditsFactor;
        }

        return Mathf.Round(val);
    }

    /// <summary>
    /// Grant user the package purchase.
    /// </summary>
    public override void Grant()
    {
        // Update resource grants if any
        if(ResourceGrants != null)
        {
            UserManager.Instance.User.UpdateResources(ResourceGrants);
        }

        // Quantity is recomputed on every read from the current sale or offer state.
        UserManager.Instance.User.Credits += Quantity;
        // TotalSpend accumulates the price in cents.
        UserManager.Instance.User.GetResource("TotalSpend").Count += Price;
        // Save only after all balances have been changed.
        UserManager.Instance.Save(true);
    }

    /// <summary>
    /// Logs the success.
    /// </summary>
    /// <param name="source">Source.</param>
    public override void LogSuccess(string source)
    {
        base.LogSuccess(source);
        StatsManager.Instance.TrackPurchase(Quantity, Price, source);
        StatsManager.Instance.LogEvent("buyPagePurchaseSuccess", new Dictionary<string, object>
        {
            { "packageID", PlatformId },
            { "credits", Quantity.ToString() },
            { "price", Price.ToString() },
            { "source", source },
            { "playerLevel", UserManager.Instance.User.Level.LevelNum.ToString() }
        });

        StatsManager.Instance.AppendHeartbeatStatsData("Inflow", "purchase", Quantity);
    }
}
