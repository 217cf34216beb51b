using System.IO;
using System.Linq;

/// <summary>
/// Owns the signed-in user and saves their balances.
/// </summary>
public class UserManager
{
    public static UserManager Instance { get; private set; } = new UserManager();

    public UserManager()
    {
        User = new User();
        SavePath = "user.sav";
    }

    public User User { get; set; }

    public string SavePath { get; set; }

    /// <summary>
    /// Writes each of the user's balances to the save file as a "name=count" line. Saves are
    /// never deferred here, so every save is immediate.
    /// </summary>
    public void Save(bool immediate)
    {
        File.WriteAllLines(SavePath, User.Resources.Select(r => r.Name + "=" + r.Count));
    }
}
