/// <summary>
/// Two placement kinds, Ooc and Dialog, with fixed integer values 0 and 1.
/// </summary>
public enum AdditionalPlacement
{
    Ooc = 0,
    Dialog = 1,
}
