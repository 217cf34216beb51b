/// <summary>
/// The dialog that offers a sweetened purchase.
/// </summary>
public class PurchaseSweetenerDialog : Dialog
{
    public string Source { get; private set; }

    public void init(string source)
    {
        Source = source;
    }
}
