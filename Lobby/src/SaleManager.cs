/// <summary>
/// Holds the store sale that is running, if any.
/// </summary>
public class SaleManager
{
    public static SaleManager Instance { get; private set; } = new SaleManager();

    public Sale ActiveSale { get; set; }
}

public class Sale
{
    /// <summary>
    /// Gets or sets the extra share given, 0.5 for half as much again.
    /// </summary>
    public float PercentageDiscount { get; set; }
}
