// Stand-in for the app store's billing service. It answers unpaid; only a test sets it to pay.
/// <summary>
/// The store's answer to a purchase.
/// </summary>
public static class Billing
{
    /// <summary>
    /// Set by tests only; unpaid otherwise.
    /// </summary>
    public static bool AnswerPaid { get; set; }

    public static bool Purchase(string productId)
    {
        return AnswerPaid;
    }
}
