using System;

/// <summary>
/// The store's purchase dialog: buys a package through the billing service.
/// </summary>
public class VIPPurchaseDialog : Dialog
{
    public event EventHandler OnPurchaseComplete;

    /// <summary>
    /// Gets or sets where the dialog was opened from, logged with each purchase.
    /// </summary>
    public string Source { get; set; }

    /// <summary>
    /// Only a paid purchase is granted, logged and completed.
    /// </summary>
    /// <returns>Whether the billing service was paid.</returns>
    public bool Purchase(PurchasePackage package)
    {
        if(!Billing.Purchase(package.PlatformId))
        {
            return false;
        }
        package.Grant();
        package.LogSuccess(Source);
        if(OnPurchaseComplete != null)
        {
            OnPurchaseComplete(this, EventArgs.Empty);
        }
        return true;
    }
}
