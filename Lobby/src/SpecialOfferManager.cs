/// <summary>
/// Holds the special offer that was last active, if any.
/// </summary>
public class SpecialOfferManager
{
    public static SpecialOfferManager Instance { get; private set; } = new SpecialOfferManager();

    public SpecialOffer LastActiveOffer { get; set; }
}

public class SpecialOffer
{
    /// <summary>
    /// Gets or sets the extra share given, 0.5 for half as much again.
    /// </summary>
    public float PercentageDiscount { get; set; }
}
