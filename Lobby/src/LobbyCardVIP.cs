/// <summary>
/// A VIP page card, locked by an active UnlockMachinesModifier that names all machines or this
/// one.
/// </summary>
public class LobbyCardVIP : LobbyCard
{
    public void RefreshLock()
    {
        UnlockMachinesModifier modifier = Modifier.GetActive<UnlockMachinesModifier>();
        Locked = modifier != null && (modifier.Machines.Contains("All") || (Bundle != null && modifier.Machines.Contains(Bundle.Name)));
    }
}
