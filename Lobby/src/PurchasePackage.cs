using System.Collections.Generic;

/// <summary>
/// Something the store sells: its name, the platform's product id, its price in cents and what
/// buying it grants.
/// </summary>
public abstract class PurchasePackage
{
    public PurchasePackage(string name, string platformId, float price)
    {
        Name = name;
        PlatformId = platformId;
        Price = price;
    }

    public string Name { get; protected set; }

    public string PlatformId { get; protected set; }

    /// <summary>
    /// Gets the price in cents.
    /// </summary>
    public float Price { get; protected set; }

    public bool Consumable { get; protected set; }

    public List<Engine.Resource> ResourceGrants { get; set; }

    /// <summary>
    /// Gives the user what the package holds and saves.
    /// </summary>
    public abstract void Grant();

    /// <summary>
    /// Packages log their own purchase and its events.
    /// </summary>
    /// <param name="source">Where the purchase was made.</param>
    public virtual void LogSuccess(string source)
    {
    }
}
