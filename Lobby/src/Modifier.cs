using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A rule in force for a while; GetActive finds the active one of a kind.
/// </summary>
public class Modifier
{
    public static List<Modifier> Active { get; private set; } = new List<Modifier>();

    public static T GetActive<T>() where T : Modifier
    {
        return Active.OfType<T>().FirstOrDefault();
    }
}

public class UnlockMachinesModifier : Modifier
{
    public List<string> Machines { get; set; } = new List<string>();
}
